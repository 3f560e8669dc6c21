using UnityEngine;


/// <summary>
/// 반지처럼 캐릭 밑에 바뀌는 데이터(밖에서 셋팅한다)
/// </summary>
public class RingBase
{

	public int ID;
	public int price;
	public int rate;


	public RingBase()
	{
	}

	public RingBase(int ID, int price, int rate)
	{
        this.ID = ID;
        this.price = price;
        this.rate = rate;
	}
	/// <summary>
	/// Returns a shallow copy, so callers can change the copy's fields without touching the shared
	/// row.
	/// </summary>
	public RingBase Clone()
	{
		return (RingBase)this.MemberwiseClone();
	}
}
