using UnityEngine;


/// <summary>
/// One row of the Neck table; the rates of the owned necklaces add up to power_beyond.
/// </summary>
public class NeckBase
{

	public int ID;
	public int price;
	public int rate;


	public NeckBase()
	{
	}

	public NeckBase(int ID, int price, int rate)
	{
        this.ID = ID;
        this.price = price;
        this.rate = rate;
	}

	public NeckBase Clone()
	{
		return (NeckBase)this.MemberwiseClone();
	}
}
