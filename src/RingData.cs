using UnityEngine;


/// <summary>
/// Saved ownership of one ring; ID is its row in the Ring table.
/// </summary>
public class RingData
{

	public int ID;
	public bool isOwn;


	public RingData()
	{
	}

	public RingData(int ID, bool isOwn)
	{
		this.ID = ID;
		this.isOwn = isOwn;
	}

	public RingData Clone()
	{
		return (RingData)this.MemberwiseClone();
	}
}
