/*
 * Fills one shop entry's labels, showing the rate as "x" plus the value and the time divided into
 * whole minutes.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
	public int itemNo;
	
	public UILabel lb_rate;
	public UILabel lb_time;

	public GameObject btn_buy;
	public GameObject btn_wait;
	public GameObject btn_complete;
	
	public void SetItem(int rate, int time)
	{
		if(lb_rate != null) lb_rate.text = string.Format("x{0}", rate);
		// Integer division drops the remainder, so a time of 150 shows 2 followed by the localised
		// minutes text.
		if(lb_time != null) lb_time.text = string.Format("({0}{1})", (time / 60), Defines.GetLocalization(Defines.CSV.Game_Shop_Min));
	}
}
