using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's profile. It is kept as the JSON of SaveData under SAVE_KEY in ObscuredPrefs;
/// userID, isHacking, isPassTime, isUpgrade10, lastMenu, power_beyond and the store list are not
/// saved.
/// </summary>
public class UserData
{
	const string SAVE_KEY = "SaveData";

	private static UserData instance = null;

	public static UserData Instance
	{
		get
		{
			if (instance == null)
			{
				// Set before Load so anything Load reaches sees this instance.
				instance = new UserData();
				instance.Load();
			}
			return instance;
		}
	}

	public string userID = string.Empty;
	public bool isHacking;
	public bool isPassTime;     // time away already taken off the timers this session
	public bool isUpgrade10;    // 10x upgrade chosen
	public LobbyManager.MENU_LIST lastMenu = LobbyManager.MENU_LIST.LOBBY;
	public int power_beyond;    // owned necklaces, see UpdatePowerBeyond

	public ObscuredLong coin;
	public ObscuredLong coinOld;
	public ObscuredLong totalAttack;
	public ObscuredLong bestscore;
	public ObscuredLong bestscoreOld;
	public ObscuredInt bestspeed;
	public ObscuredInt bestcombo;
	public ObscuredInt bestdps;

	public ObscuredFloat recoveryTime;
	public ObscuredFloat repairTime;

	public ObscuredInt power;
	public ObscuredInt durability;
	public ObscuredInt durabilityOld;
	public ObscuredInt helmet;
	public ObscuredInt shield;
	public ObscuredInt armor;
	public ObscuredInt boots;

	public ObscuredInt combo_grade;

	ObscuredInt rewardRate;

	/// <summary>
	/// The coin multiplier counts only while reward_time is above zero; after that it is 1 again.
	/// </summary>
	public ObscuredInt reward_rate
	{
		get { return reward_time > 0 ? rewardRate : (ObscuredInt)1; }
		set { rewardRate = value; }
	}
	public ObscuredFloat reward_time;

	public ObscuredInt boss_stage_old;
	public ObscuredInt boss_stage;

	public ObscuredFloat clientVersion;

	public ObscuredDouble serverTime;
	public ObscuredDouble quitTime;

	public string lastSave = string.Empty;

	public bool isReview;
	public bool isNotification;
	public bool isEffect;
	public bool isVibration;
	public ObscuredBool isPurchase;
	public ObscuredBool isNoBanner;
	public ObscuredBool is10x;
	public ObscuredBool isFBLike;
	public double playTime;
	public int isBGM;
	public int isSFX;

	public List<RingData> ringList = new List<RingData>();
	public List<NeckData> neckList = new List<NeckData>();

	public List<StoreBase> storeBaseList = new List<StoreBase>();

	public UserData()
	{
		SetStoreList();
	}

	/// <summary>
	/// Shop items: 0 page like and 1 video give a timed boost for free, 2–5 and 9 are paid boosts
	/// (rate x coins for time seconds), 6 removes the banner, 7 unlocks the 10x upgrade speed.
	/// </summary>
	void SetStoreList()
	{
		AddStore(0, "page_like", 2, 600);
		AddStore(1, "video", 2, 300);
		AddStore(2, "boost_2", 2, 3600);
		AddStore(3, "boost_3", 3, 3600);
		AddStore(4, "boost_4", 5, 7200);
		AddStore(5, "boost_5", 10, 7200);
		AddStore(6, "no_banner", 0, 0);
		AddStore(7, "upgrade_10x", 0, 0);
		AddStore(9, "boost_9", 20, 10800);
	}

	void AddStore(int ID, string productID, int rate, int time)
	{
		StoreBase store = new StoreBase();
		store.ID = ID;
		store.Android_ID = productID;
		store.rate = rate;
		store.time = time;
		storeBaseList.Add(store);
	}

	/// <summary>
	/// Reads the stored save into this profile. With no stored save (a new profile) the
	/// durability starts full.
	/// </summary>
	public void Load()
	{
		SaveData data = ToSaveData(ObscuredPrefs.GetString(SAVE_KEY));
		bool isNew = data == null;
		if (isNew)
			data = new SaveData();

		data.CopyTo(this);

		if (isNew)
		{
			durability = GetDurabilityMax();
			durabilityOld = GetDurabilityMax();
		}

		UpdatePowerBeyond();
	}

	/// <summary>
	/// Stores this profile; isWrite also flushes the prefs to disk at once.
	/// </summary>
	public void Save(bool isWrite)
	{
		ObscuredPrefs.SetString(SAVE_KEY, ToJson());
		if (isWrite)
			PlayerPrefs.Save();
	}

	/// <summary>
	/// Stores the given save (from the cloud) and loads it into this profile. Empty or unreadable
	/// JSON keeps the current save.
	/// </summary>
	public void Save(string json, bool isWrite)
	{
		if (ToSaveData(json) == null)
			return;

		ObscuredPrefs.SetString(SAVE_KEY, json);
		if (isWrite)
			PlayerPrefs.Save();
		Load();
	}

	public string GetSaveData()
	{
		string json = ObscuredPrefs.GetString(SAVE_KEY);
		if (string.IsNullOrEmpty(json))
			json = ToJson();
		return json;
	}

	/// <summary>
	/// Starts over from a new SaveData and stores it.
	/// </summary>
	public void Reset()
	{
		ObscuredPrefs.SetString(SAVE_KEY, string.Empty);
		Load();
		Save(true);
	}

	string ToJson()
	{
		SaveData data = new SaveData();
		data.CopyFrom(this);
		return JsonUtility.ToJson(data);
	}

	static SaveData ToSaveData(string json)
	{
		if (string.IsNullOrEmpty(json))
			return null;

		try
		{
			return JsonUtility.FromJson<SaveData>(json);
		}
		catch (System.Exception)
		{
			return null;
		}
	}

	/// <summary>
	/// Music and sound that are switched off stay silent whatever the volume asked for.
	/// </summary>
	public void SetVolumeMusic(float volume)
	{
		if (KiwiManager.Instance == null || KiwiManager.Instance.audioMusic == null)
			return;

		KiwiManager.Instance.audioMusic.volume = isBGM == 1 ? volume : 0f;
	}

	public void SetVolumeSFX(float volume)
	{
		if (KiwiManager.Instance == null || KiwiManager.Instance.audioSFX == null)
			return;

		KiwiManager.Instance.audioSFX.volume = isSFX == 1 ? volume : 0f;
	}

	/// <summary>
	/// WEAPON attack, HELMET critical percent, SHIELD durability, ARMOR boss battle HP, BOOTS heal.
	/// </summary>
	public int GetPower(Defines.EQUIP_KIND kind)
	{
		switch (kind)
		{
		case Defines.EQUIP_KIND.WEAPON: return power + power_beyond;
		case Defines.EQUIP_KIND.HELMET: return helmet;
		case Defines.EQUIP_KIND.SHIELD: return shield * 100;
		case Defines.EQUIP_KIND.ARMOR: return armor * 100;
		case Defines.EQUIP_KIND.BOOTS: return boots;
		}
		return 0;
	}

	public int GetDurabilityMax()
	{
		return GetPower(Defines.EQUIP_KIND.SHIELD);
	}

	/// <summary>
	/// Percent added to a game's coin payout: the rates of the owned rings.
	/// </summary>
	public int GetRingPower()
	{
		int sum = 0;
		int count = CSVData.GetListCount(CSVData.KEY.Ring);
		for (int i = 0; i < ringList.Count; i++)
		{
			if (ringList[i].isOwn && ringList[i].ID >= 1 && ringList[i].ID <= count)
				sum += CSVData.GetRingData(ringList[i].ID).rate;
		}
		return sum;
	}

	/// <summary>
	/// power_beyond = the rates of the owned necklaces; 0 while the Neck table is not loaded.
	/// </summary>
	public void UpdatePowerBeyond()
	{
		int sum = 0;
		int count = CSVData.GetListCount(CSVData.KEY.Neck);
		for (int i = 0; i < neckList.Count; i++)
		{
			if (neckList[i].isOwn && neckList[i].ID >= 1 && neckList[i].ID <= count)
				sum += CSVData.GetNeckData(neckList[i].ID).rate;
		}
		power_beyond = sum;
	}

	/// <summary>
	/// One grade per 50 of best combo, from 1 to 15.
	/// </summary>
	public int GetGrade()
	{
		return Mathf.Min(1 + bestcombo / 50, 15);
	}

	/// <summary>
	/// Shows the kind's image and "+level"; the weapon's level is power.
	/// </summary>
	public void LoadEquipment(Defines.EQUIP_KIND kind, UITexture tex, UILabel lb)
	{
		string path = string.Empty;
		int level = 0;

		switch (kind)
		{
		case Defines.EQUIP_KIND.HELMET: path = "Image/Helmets/hm__"; level = helmet; break;
		case Defines.EQUIP_KIND.SHIELD: path = "Image/Shields/sh_"; level = shield; break;
		case Defines.EQUIP_KIND.ARMOR: path = "Image/Armors/ar__"; level = armor; break;
		case Defines.EQUIP_KIND.WEAPON: path = "Image/Weapons/w_"; level = power; break;
		case Defines.EQUIP_KIND.BOOTS: path = "Image/Boots/bt__"; level = boots; break;
		}

		if (tex != null)
			tex.mainTexture = Resources.Load<Texture2D>(string.Format("{0}{1:D3}", path, level));
		if (lb != null)
			lb.text = string.Format("+{0}", level);
	}
}
