using UnityEngine;


/// <summary>
/// Saved ownership of one necklace; ID is its row in the Neck table.
/// </summary>
public class NeckData
{

	public int ID;
	public bool isOwn;


	public NeckData()
	{
	}

	public NeckData(int ID, bool isOwn)
	{
		this.ID = ID;
		this.isOwn = isOwn;
	}

	public NeckData Clone()
	{
		return (NeckData)this.MemberwiseClone();
	}
}
