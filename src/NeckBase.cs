using UnityEngine;


/// <summary>
/// One row of the Neck table; the rates of the owned necklaces add up to power_beyond.
/// </summary>
public class NeckBase
{

	public int ID;
	public int price;
	public int rate;
}
