using UnityEngine;

/// <summary>
/// Upgrades the kind in Defines.select_equipment_kind. A try costs level x 10 coins and succeeds
/// with the percent of the kind's table row for the level (the last row past the end).
/// </summary>
public class PopupUpgradeEquipment : APopup {
	public GameObject btn_close;
	public GameObject btn_upgrade;
	public UITexture tex_equipment;
	public UILabel lb_level;
	public UILabel lb_price;
	public UILabel lb_chance;
	public UILabel lb_coin;

	void Start()
	{
		UIEventListener.Get(btn_close).onClick = ClickClose;
		UIEventListener.Get(btn_upgrade).onClick = ClickUpgrade;
	}

	public override void Open()
	{
		base.Open();
		UpdateUI();
	}

	void UpdateUI()
	{
		Defines.EQUIP_KIND kind = Defines.select_equipment_kind;
		int level = GetLevel(kind);

		UserData.Instance.LoadEquipment(kind, tex_equipment, lb_level);
		lb_price.text = Defines.ReplacePrice(level * 10);
		lb_chance.text = string.Format("{0}%", GetChance(kind, level));
		lb_coin.text = Defines.ReplacePrice(UserData.Instance.coin);
	}

	int GetLevel(Defines.EQUIP_KIND kind)
	{
		switch (kind)
		{
		case Defines.EQUIP_KIND.HELMET: return UserData.Instance.helmet;
		case Defines.EQUIP_KIND.SHIELD: return UserData.Instance.shield;
		case Defines.EQUIP_KIND.ARMOR: return UserData.Instance.armor;
		case Defines.EQUIP_KIND.BOOTS: return UserData.Instance.boots;
		}
		// The weapon level is power itself.
		return UserData.Instance.power;
	}

	void SetLevel(Defines.EQUIP_KIND kind, int level)
	{
		switch (kind)
		{
		case Defines.EQUIP_KIND.HELMET: UserData.Instance.helmet = level; break;
		case Defines.EQUIP_KIND.SHIELD: UserData.Instance.shield = level; break;
		case Defines.EQUIP_KIND.ARMOR: UserData.Instance.armor = level; break;
		case Defines.EQUIP_KIND.BOOTS: UserData.Instance.boots = level; break;
		default: UserData.Instance.power = level; break;
		}
	}

	float GetChance(Defines.EQUIP_KIND kind, int level)
	{
		if (kind == Defines.EQUIP_KIND.WEAPON)
			return CSVData.GetChanceData(Mathf.Min(level, CSVData.GetListCount(CSVData.KEY.Chance))).Chance;
		if (kind == Defines.EQUIP_KIND.SHIELD)
			return CSVData.GetChanceShieldData(Mathf.Min(level, CSVData.GetListCount(CSVData.KEY.ChanceShield))).Chance;
		return CSVData.GetChanceEquipmentData(Mathf.Min(level, CSVData.GetListCount(CSVData.KEY.ChanceEquipment))).Chance;
	}

	/// <summary>
	/// With 10x bought and chosen one tap makes up to ten tries while coins last; each try costs the
	/// level it starts from. The result counts as a success when any try succeeded.
	/// </summary>
	void ClickUpgrade(GameObject go)
	{
		Defines.PlaySFX("Click");

		Defines.EQUIP_KIND kind = Defines.select_equipment_kind;
		int level = GetLevel(kind);

		if (UserData.Instance.coin < level * 10)
		{
			Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_Coin_Lack));
			return;
		}

		int tries = (UserData.Instance.is10x && UserData.Instance.isUpgrade10) ? 10 : 1;
		bool success = false;

		for (int i = 0; i < tries && UserData.Instance.coin >= level * 10; i++)
		{
			UserData.Instance.coin -= level * 10;
			if (Random.Range(0, 100) < GetChance(kind, level))
			{
				level++;
				success = true;
			}
		}

		SetLevel(kind, level);
		UserData.Instance.Save(true);

		EventManager.Broadcast(MenuEquipment.EVENT.UPDATE_EQUIPMENT);
		EventManager.Broadcast(WeaponInfo.EVENT.UPDATE_WEAPON);

		// UPGRADE_20 to UPGRADE_100 follow each other in ACHIEVEMENT_KIND, one per 20 weapon levels.
		for (int i = 0; kind == Defines.EQUIP_KIND.WEAPON && i < 5 && level >= (i + 1) * 20; i++)
			EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.UPGRADE_20 + i);

		PopupUgradeEquipmentResult.SetResult(success, level);
		EventManager.Broadcast<LobbyManager.POPUP_LIST>(LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.UPGRADE_EQUIPMENT_RESULT);

		UpdateUI();
	}

	void ClickClose(GameObject go)
	{
		Defines.PlaySFX("Click");
		ClosePopup();
	}
}
