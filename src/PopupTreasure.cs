/*
 * Lets the player buy rings and necklaces, always the lowest unowned ID of each, with coins from
 * UserData. Open and every successful purchase call UpdateUI, which rebuilds both halves from
 * UserData and the Ring and Neck tables. A half whose items are all owned hides its button, price
 * and rate and shows the complete label instead. A purchase takes coins through Pay, marks or adds
 * the ownership entry, saves, and sends an achievement when the owned count hits a milestone; a
 * necklace also recomputes power_beyond and tells the equipment and weapon views to refresh.
 */
using UnityEngine;

/// <summary>
/// Sells the rings and the necklaces one at a time in table order (IDs 1 to the row count) for
/// their Price in coins. Rings add to the coin payout, necklaces to power_beyond.
/// </summary>
public class PopupTreasure : APopup {
	public GameObject btn_close;
	public GameObject btn_buy_ring;
	public GameObject btn_buy_neck;
	public UILabel lb_coin;

	public UILabel lb_ring_title;
	public UILabel lb_ring_price;
	public UILabel lb_ring_rate;
	public UILabel lb_ring_count;
	public UILabel lb_ring_complete;

	public UILabel lb_neck_title;
	public UILabel lb_neck_price;
	public UILabel lb_neck_rate;
	public UILabel lb_neck_count;
	public UILabel lb_neck_complete;

	// Achievements go out when the owned count reaches exactly one of these.
	static readonly int[] achievementCounts = { 1, 3, 6, 9, 12 };
	/// <summary>
	/// Kept in the same order as achievementCounts, so the index found for a count picks the
	/// matching kind.
	/// </summary>
	static readonly KiwiCommon.ACHIEVEMENT_KIND[] ringAchievements = {
		KiwiCommon.ACHIEVEMENT_KIND.RING_1, KiwiCommon.ACHIEVEMENT_KIND.RING_3, KiwiCommon.ACHIEVEMENT_KIND.RING_6,
		KiwiCommon.ACHIEVEMENT_KIND.RING_9, KiwiCommon.ACHIEVEMENT_KIND.RING_12 };
	static readonly KiwiCommon.ACHIEVEMENT_KIND[] neckAchievements = {
		KiwiCommon.ACHIEVEMENT_KIND.NECKLACES_1, KiwiCommon.ACHIEVEMENT_KIND.NECKLACES_3, KiwiCommon.ACHIEVEMENT_KIND.NECKLACES_6,
		KiwiCommon.ACHIEVEMENT_KIND.NECKLACES_9, KiwiCommon.ACHIEVEMENT_KIND.NECKLACES_12 };

	void Start()
	{
		UIEventListener.Get(btn_close).onClick = ClickClose;
		UIEventListener.Get(btn_buy_ring).onClick = ClickBuyRing;
		UIEventListener.Get(btn_buy_neck).onClick = ClickBuyNeck;
	}

	public override void Open()
	{
		base.Open();
		UpdateUI();
	}

	void UpdateUI()
	{
		lb_coin.text = Defines.ReplacePrice(UserData.Instance.coin);

		lb_ring_title.text = Defines.GetLocalization(Defines.CSV.Game_Treasure_Ring);
		lb_ring_count.text = string.Format("{0} / {1}", OwnedRings(), CSVData.GetListCount(CSVData.KEY.Ring));
		// 0 means every ring is owned; the price and rate labels then keep their old text but
		// SetComplete hides them.
		int ring = NextRing();
		if (ring > 0)
		{
			RingBase data = CSVData.GetRingData(ring);
			lb_ring_price.text = Defines.ReplacePrice(data.price);
			lb_ring_rate.text = string.Format("+{0}%", data.rate);
		}
		SetComplete(ring == 0, btn_buy_ring, lb_ring_price, lb_ring_rate, lb_ring_complete);

		lb_neck_title.text = Defines.GetLocalization(Defines.CSV.Game_Treasure_Neck);
		lb_neck_count.text = string.Format("{0} / {1}", OwnedNecks(), CSVData.GetListCount(CSVData.KEY.Neck));
		int neck = NextNeck();
		if (neck > 0)
		{
			NeckBase data = CSVData.GetNeckData(neck);
			lb_neck_price.text = Defines.ReplacePrice(data.price);
			lb_neck_rate.text = string.Format("+{0}", data.rate);
		}
		SetComplete(neck == 0, btn_buy_neck, lb_neck_price, lb_neck_rate, lb_neck_complete);
	}

	void SetComplete(bool complete, GameObject btn, UILabel price, UILabel rate, UILabel lb_complete)
	{
		btn.SetActive(!complete);
		price.gameObject.SetActive(!complete);
		rate.gameObject.SetActive(!complete);
		lb_complete.gameObject.SetActive(complete);
		if (complete)
			lb_complete.text = Defines.GetLocalization(Defines.CSV.Game_Treasure_Complete);
	}

	/// <summary>
	/// The first ID not owned, or 0 when all are owned.
	/// </summary>
	int NextRing()
	{
		// IDs with no entry in ringList count as not owned, so an empty list starts at ID 1.
		for (int id = 1; id <= CSVData.GetListCount(CSVData.KEY.Ring); id++)
		{
			RingData ring = UserData.Instance.ringList.Find(r => r.ID == id);
			if (ring == null || !ring.isOwn)
				return id;
		}
		return 0;
	}

	int NextNeck()
	{
		for (int id = 1; id <= CSVData.GetListCount(CSVData.KEY.Neck); id++)
		{
			NeckData neck = UserData.Instance.neckList.Find(n => n.ID == id);
			if (neck == null || !neck.isOwn)
				return id;
		}
		return 0;
	}

	int OwnedRings()
	{
		// Counts owned entries in the list rather than table rows.
		return UserData.Instance.ringList.FindAll(r => r.isOwn).Count;
	}

	int OwnedNecks()
	{
		return UserData.Instance.neckList.FindAll(n => n.isOwn).Count;
	}

	bool Pay(int price)
	{
		// On a shortage nothing is taken, and the false return stops the caller before any
		// ownership change.
		if (UserData.Instance.coin < price)
		{
			Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_Coin_Lack));
			return false;
		}
		UserData.Instance.coin -= price;
		Defines.PlaySFX("Buff");
		return true;
	}

	void SendAchievement(int count, KiwiCommon.ACHIEVEMENT_KIND[] kinds)
	{
		// Example: owning 6 after a buy gives index 2, so RING_6 or NECKLACES_6 goes out; owning 4
		// gives -1 and nothing is sent.
		int i = System.Array.IndexOf(achievementCounts, count);
		if (i >= 0)
			EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, kinds[i]);
	}

	void ClickBuyRing(GameObject go)
	{
		Defines.PlaySFX("Click");

		int id = NextRing();
		// The short-circuit means Pay runs only when an unowned ID exists.
		if (id == 0 || !Pay(CSVData.GetRingData(id).price))
			return;

		// The lowest unowned ID may already have an entry with isOwn false; it is flipped instead
		// of adding a second entry.
		RingData ring = UserData.Instance.ringList.Find(r => r.ID == id);
		if (ring == null)
			UserData.Instance.ringList.Add(new RingData(id, true));
		else
			ring.isOwn = true;

		UserData.Instance.Save(true);
		SendAchievement(OwnedRings(), ringAchievements);
		UpdateUI();
	}

	void ClickBuyNeck(GameObject go)
	{
		Defines.PlaySFX("Click");

		int id = NextNeck();
		if (id == 0 || !Pay(CSVData.GetNeckData(id).price))
			return;

		NeckData neck = UserData.Instance.neckList.Find(n => n.ID == id);
		if (neck == null)
			UserData.Instance.neckList.Add(new NeckData(id, true));
		else
			neck.isOwn = true;

		// power_beyond is not part of the save, so it is rebuilt from neckList before saving and
		// before the refresh events below.
		UserData.Instance.UpdatePowerBeyond();
		UserData.Instance.Save(true);
		SendAchievement(OwnedNecks(), neckAchievements);

		// Weapon power is power plus power_beyond in UserData.GetPower, so both views are told to
		// refresh after a necklace.
		EventManager.Broadcast(MenuEquipment.EVENT.UPDATE_EQUIPMENT);
		EventManager.Broadcast(WeaponInfo.EVENT.UPDATE_WEAPON);
		UpdateUI();
	}

	void ClickClose(GameObject go)
	{
		Defines.PlaySFX("Click");
		ClosePopup();
	}
}
