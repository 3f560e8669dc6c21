/*
 * Loads game tables from CSV text assets under Resources into static nested dictionaries, then
 * builds typed records from them by numeric ID. CSVReader.ReadForDictionary turns one file into
 * rows of cell text. CSVData.LoadData stores each table under its enum name, and the Get...Data
 * methods read named columns through ObjectToInt or ObjectToFloat. LoadData or LoadDataAll must
 * run before the getters, because most of them index the table dictionary directly. SaveData
 * copies player state to and from UserData, and the ring and neck lists are padded so each row
 * counted in the Ring or Neck table has an entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// csv 파일
/// 
/// Resource 포더 안에 넣어주세요
/// </summary>

public class CSVData : MonoBehaviour
{
    /// <summary>
    /// Each member name is both the file suffix and the dictionary key, so KEY.Ring loads
    /// "CSV/Table/WK Table - Ring". Renaming a member changes which asset is loaded.
    /// </summary>
    public enum KEY
    {
        Chance,
        ChanceEquipment,
        ChanceShield,
        Ring,
        Neck,
        Boss
    }

    /// <summary>
    /// Resources.Load takes this path relative to a Resources folder and without the file
    /// extension.
    /// </summary>
    static string path = "CSV/Table/WK Table - "; // 필드 이름 csv 파일 한글자 아니면 수정해야함

    /// <summary>
    /// Each of these dictionaries holds at most one entry, keyed by the enum name. Its value is the
    /// whole table, in the form row ID, then column name, then the cell text as a string.
    /// </summary>
    static Dictionary<string, Dictionary<string, Dictionary<string, object>>> ChanceList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
    static Dictionary<string, Dictionary<string, Dictionary<string, object>>> ChanceEquipmentList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
    static Dictionary<string, Dictionary<string, Dictionary<string, object>>> ChanceShieldList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
    static Dictionary<string, Dictionary<string, Dictionary<string, object>>> RingList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
    static Dictionary<string, Dictionary<string, Dictionary<string, object>>> NeckList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
    static Dictionary<string, Dictionary<string, Dictionary<string, object>>> BossList = new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();

    public static void LoadDataAll ()
    {
        LoadData( KEY.Chance );
        LoadData( KEY.ChanceEquipment );
        LoadData( KEY.ChanceShield );
        LoadData( KEY.Ring );
        LoadData( KEY.Neck );
        LoadData( KEY.Boss );
    }

    //csv데이터를 불러오기
    public static void LoadData ( KEY key )
    {
        // The enum name is used both to build the file path and as the dictionary key that
        // GetListCount and the getters look up.
        string file_name = key.ToString();
        switch (key)
        {
            // Assigning through the indexer means a second load replaces the table instead of
            // throwing on a duplicate key.
            case KEY.Chance:  ChanceList  [file_name] = CSVReader.ReadForDictionary( path + file_name ); break;
            case KEY.ChanceEquipment:  ChanceEquipmentList  [file_name] = CSVReader.ReadForDictionary( path + file_name ); break;
            case KEY.ChanceShield:  ChanceShieldList  [file_name] = CSVReader.ReadForDictionary( path + file_name ); break;
            case KEY.Neck:  NeckList  [file_name] = CSVReader.ReadForDictionary( path + file_name ); break;
            case KEY.Ring:  RingList  [file_name] = CSVReader.ReadForDictionary( path + file_name ); break;
            case KEY.Boss:  BossList  [file_name] = CSVReader.ReadForDictionary( path + file_name ); break;
        }
    }

    //리스트의 숫자 가져오기
    public static int GetListCount ( KEY key )
    {
        // Returns the number of data rows, with the header not counted.
        switch (key)
        {
            case KEY.Chance: if (ChanceList.ContainsKey(KEY.Chance.ToString())) { return ChanceList[KEY.Chance.ToString()].Count; } break;
            case KEY.ChanceEquipment: if (ChanceEquipmentList.ContainsKey(KEY.ChanceEquipment.ToString())) { return ChanceEquipmentList[KEY.ChanceEquipment.ToString()].Count; } break;
            case KEY.ChanceShield: if (ChanceShieldList.ContainsKey(KEY.ChanceShield.ToString())) { return ChanceShieldList[KEY.ChanceShield.ToString()].Count; } break;
            case KEY.Ring: if (RingList.ContainsKey(KEY.Ring.ToString())) { return RingList[KEY.Ring.ToString()].Count; } break;
            case KEY.Neck: if (NeckList.ContainsKey(KEY.Neck.ToString())) { return NeckList[KEY.Neck.ToString()].Count; } break;
            case KEY.Boss: if (BossList.ContainsKey(KEY.Boss.ToString())) { return BossList[KEY.Boss.ToString()].Count; } break;
        }
        // A return of -1 means the table was never loaded, while a missing asset loads as an empty
        // table and gives 0. In either case the padding loops in CopyRing and CopyNeck run no
        // times.
        return -1;
    }

    //아이템 데이터 가져오기
    public static RingBase GetRingData (int ID)
    {
        var key = KEY.Ring.ToString();
        if (!RingList.ContainsKey(key))
        {
        }

        // Throws KeyNotFoundException if the Ring table has not been loaded.
        var dic = RingList[key];
        RingBase item = new RingBase();
        // IDs are matched as text, so ID 7 finds the row whose first cell is "7" but not one
        // written "07".
        var key_id = ID.ToString();

        if (!dic.ContainsKey(key_id))
        {
            // For an unknown ID the RingBase comes back as constructed, with ID, price and rate
            // not set here.
            return item;
        }

        if (dic != null)
        {
            item.ID = ID;
            // Throws when the row has no "Price" column; the column names must match the CSV
            // header exactly.
            item.price = ObjectToInt(dic[key_id]["Price"]);
            item.rate = ObjectToInt(dic[key_id]["Rate"]);
        }

        return item;
    }

    public static BossBase GetBossData (int ID)
    {
        var key = KEY.Boss.ToString();
        if (!BossList.ContainsKey(key))
        {
        }

        // Throws KeyNotFoundException if the Boss table has not been loaded.
        var dic = BossList[key];
        BossBase boss_data = new BossBase();
        var key_id = ID.ToString();

        if (!dic.ContainsKey(key_id))
        {
            return boss_data;
        }

        if (dic != null)
        {
            boss_data.ID = ID;
            // A cell of "2.5" fails int parsing, falls back to the float path in ObjectToInt and
            // becomes 2. An empty cell becomes 0.
            boss_data.HP         = ObjectToInt(dic[key_id]["HP"]);
            boss_data.Attack     = ObjectToInt(dic[key_id]["Attack"]);
            boss_data.Reward     = ObjectToInt(dic[key_id]["Reward"]);
        }

        return boss_data;
    }

    public static NeckBase GetNeckData (int ID)
    {
        var key = KEY.Neck.ToString();
        if (!NeckList.ContainsKey(key))
        {
            // Unlike the other getters, an unloaded Neck table gives null instead of an exception,
            // so callers must check for it.
            return null;
        }

        var dic = NeckList[key] ;
        NeckBase item = new NeckBase();
        var key_id = ID.ToString();

        if (!dic.ContainsKey(key_id))
        {
            return item;
        }

        if (dic != null)
        {
            item.ID = ID;
            item.price = ObjectToInt(dic[key_id]["Price"]);
            item.rate = ObjectToInt(dic[key_id]["Rate"]);
        }

        return item;
    }

    //아이템 데이터 가져오기
    public static ChanceData GetChanceData (int ID)
    {
        var key = KEY.Chance.ToString();
        if (!ChanceList.ContainsKey(key))
        {
        }

        // Throws KeyNotFoundException if the Chance table has not been loaded.
        var dic = ChanceList[key];
        ChanceData chance_data = new ChanceData();
        var key_id = ID.ToString();

        if (!dic.ContainsKey(key_id))
        {
            return chance_data;
        }

        if (dic != null)
        {
            chance_data.ID = ID;
            // A cell of "0.25" gives 0.25f, and text that does not parse gives 0.
            chance_data.Chance = ObjectToFloat(dic[key_id]["Chance"]);
        }

        return chance_data;
    }

    public static ChanceData GetChanceEquipmentData (int ID)
    {
        var key = KEY.ChanceEquipment.ToString();
        if (!ChanceEquipmentList.ContainsKey(key))
        {
        }

        // The equipment chance table is read with the same "Chance" column name and the same rules
        // as GetChanceData.
        var dic = ChanceEquipmentList[key];
        ChanceData chance_data = new ChanceData();
        var key_id = ID.ToString();

        if (!dic.ContainsKey(key_id))
        {
            return chance_data;
        }

        if (dic != null)
        {
            chance_data.ID = ID;
            chance_data.Chance = ObjectToFloat(dic[key_id]["Chance"]);
        }

        return chance_data;
    }

    public static ChanceData GetChanceShieldData (int ID)
    {
        var key = KEY.ChanceShield.ToString();
        if (!ChanceShieldList.ContainsKey(key))
        {
        }

        // The shield chance table also uses the "Chance" column.
        var dic = ChanceShieldList[key];
        ChanceData chance_data = new ChanceData();
        var key_id = ID.ToString();

        if (!dic.ContainsKey(key_id))
        {
            return chance_data;
        }

        if (dic != null)
        {
            chance_data.ID = ID;
            chance_data.Chance = ObjectToFloat(dic[key_id]["Chance"]);
        }

        return chance_data;
    }

    /// <summary>
    /// First tries a whole-number parse with the current culture, then a float parse with the
    /// invariant culture. For example, "-3" gives -3, "12.9" gives 12, and "abc" gives 0.
    /// </summary>
    private static int ObjectToInt(object obj)
    {
        int result = 0;
        // ToString on a null cell throws.
        int.TryParse(obj.ToString(), out result);

        // A result of 0 may be a real zero or a failed parse. Either way the float path is tried,
        // and a true "0" still ends at 0.
        if (result == 0)
        {
            float f = 0;
            if (float.TryParse(obj.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f))
            {
                // The cast truncates toward zero, so "-12.9" becomes -12.
                result = (int)f;
            }
        }

        return result;
    }

    private static float ObjectToFloat(object obj)
    {
        float result = 0f;
        // The tables write decimals with a dot whatever the device's culture. Text that does not
        // parse gives 0 and raises no error.
        float.TryParse(obj.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);

        return result;
    }

    private static long ObjectToLong(object obj)
    {
        long result = 0;
        // Uses the current culture and gives 0 when the text does not parse.
        long.TryParse(obj.ToString(), out result);
        return result;
    }
}

/// <summary>
/// One shape serves all three chance tables. ID is the row key and Chance is the parsed float.
/// </summary>
public class ChanceData
{
    public int ID;          //아이디
    public float Chance;
}

public class GameData
{
    /// <summary>
    /// The instance is created on the first read of Instance, and later reads return the same
    /// object.
    /// </summary>
    private static GameData instance = null;

    public static GameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameData();
            }
            return instance;
        }
    }
}

public class SaveData
{
    /// <summary>
    /// A new SaveData starts with power, the four equipment levels, combo_grade, reward_rate, both
    /// boss stages, isBGM and isSFX at 1, and with notification, effect and purchase set to true.
    /// Every other field starts at zero, false or empty.
    /// </summary>
    public long coin;
    public long totalAttack;
    public long coinOld;
    public long bestscore;
    public long bestscoreOld;
    public int bestspeed;
    public int bestcombo;
    public int bestdps;

    public int power = 1;
    public int durability;
    public int durabilityOld;
    public int helmet = 1;
    public int shield = 1;
    public int armor = 1;
    public int boots = 1;

    public int combo_grade = 1;
    public int reward_rate = 1;

    public float reward_time;     //보상 시간
    public float recoveryTime;   //체력 회복 시간
    public float repairTime;     //수리 시간

    public int boss_stage_old = 1;
    public int boss_stage = 1;

    public float clientVersion; //버전 체크용

    public double serverTime; //서버 시간
    public double quitTime; //마지막 종료된 시간

    public string lastSave = string.Empty; //마지막 저장된 시간

    public bool isReview; //리뷰
    public bool isNotification = true; //노티
    public bool isEffect = true; //이펙트
    public bool isVibration; //진동
    public bool isPurchase = true; //구매
    public bool isNoBanner; //배너
    public bool is10x; //10배
    public bool isFBLike; //FB LIKE
    public double playTime; //플레이타임( 10배 보상 )
    public int isBGM = 1; //배경음
    public int isSFX = 1; //효과음

    public List<RingData> ringList = new List<RingData> ();

    public List<NeckData> neckList = new List<NeckData> ();

    public SaveData ()
    {
    }

    /// <summary>
    /// Plain values are wrapped in the anti-cheat types where UserData keeps them obscured.
    /// </summary>
    public void CopyTo (UserData data)
    {
        // Fields are copied one by one, so a field added to both classes must be added to this
        // method and to CopyFrom.
        data.coin = coin;
        data.coinOld = coinOld;
        data.totalAttack = totalAttack;
        data.bestscore = bestscore;
        data.bestscoreOld = bestscoreOld;
        data.bestspeed = bestspeed;
        data.bestcombo = bestcombo;
        data.bestdps = bestdps;

        data.recoveryTime = recoveryTime;
        data.repairTime = repairTime;

        data.power = power;

        data.durability = durability;

        data.durabilityOld = durabilityOld;

        data.helmet = helmet;
        data.shield = shield;
        data.armor = armor;
        data.boots = boots;

        data.combo_grade = combo_grade;

        data.reward_rate = reward_rate;
        data.reward_time = reward_time;

        data.boss_stage_old = boss_stage_old;
        data.boss_stage = boss_stage;

        data.clientVersion = clientVersion;

        data.serverTime = serverTime;

        data.quitTime = quitTime;

        data.lastSave = lastSave;

        data.isReview = isReview;
        data.isNotification = isNotification;
        data.isEffect = isEffect;
        data.isVibration = isVibration;
        data.isPurchase = isPurchase;

        data.isNoBanner = isNoBanner;
        data.is10x = is10x;
        data.isFBLike = isFBLike;
        data.playTime = playTime;
        data.isBGM = isBGM;
        data.isSFX = isSFX;

        // CopyRing also pads the source list, so this call may add entries to this object's own
        // ringList and neckList.
        CopyRing(ringList, data.ringList);
        CopyNeck(neckList, data.neckList);
    }

    public void CopyFrom (UserData data)
    {
        // This is the mirror of CopyTo, and here the padding adds entries to the UserData's lists
        // instead.
        coin = data.coin;
        coinOld = data.coinOld;
        totalAttack = data.totalAttack;
        bestscore = data.bestscore;
        bestscoreOld = data.bestscoreOld;
        bestspeed = data.bestspeed;
        bestcombo = data.bestcombo;
        bestdps = data.bestdps;

        recoveryTime = data.recoveryTime;
        repairTime = data.repairTime;

        power = data.power;
        durability = data.durability;
        durabilityOld = data.durabilityOld;

        helmet = data.helmet;
        shield = data.shield;
        armor = data.armor;
        boots = data.boots;

        combo_grade = data.combo_grade;

        reward_rate = data.reward_rate;
        reward_time = data.reward_time;

        boss_stage_old = data.boss_stage_old;
        boss_stage = data.boss_stage;

        clientVersion = data.clientVersion;

        serverTime = data.serverTime;

        quitTime = data.quitTime;

        lastSave = data.lastSave;

        isReview = data.isReview;
        isNotification = data.isNotification;
        isEffect = data.isEffect;
        isVibration = data.isVibration;
        isPurchase = data.isPurchase;

        isNoBanner = data.isNoBanner;
        is10x = data.is10x;
        isFBLike = data.isFBLike;
        playTime = data.playTime;
        isBGM = data.isBGM;
        isSFX = data.isSFX;

        CopyRing(data.ringList, ringList);
        CopyNeck(data.neckList, neckList);
    }

    /// <summary>
    /// Empties to, makes sure from holds an entry for each ID from 1 to the Ring table's row count,
    /// then fills to with clones. For example, with 3 rows and from holding only ID 2,
    /// RingData(1,false) and RingData(3,false) are appended, and to receives IDs 2, 1, 3 in that
    /// order. Entries with IDs above the count, or repeated IDs, are copied as they are.
    /// </summary>
    public void CopyRing (List<RingData> from, List<RingData> to)
    {
        // from and to must be different lists, because clearing to first would also empty from.
        to.Clear();

        int index_end = CSVData.GetListCount(CSVData.KEY.Ring);

        for (int index = 0; index < index_end; ++index)
        {
            if( from.Find( delegate ( RingData RingData ) { return RingData.ID == index + 1; } ) == null )
            {
                from.Add( new RingData( index + 1, false ) );
            }
        }

        for ( int index = 0; index < from.Count; ++index ) 
        { 
            to.Add( from[index].Clone() );
        }
    }

    public void CopyNeck (List<NeckData> from, List<NeckData> to)
    {
        to.Clear();

        // Same padding for the Neck table, with the same ID range, order and rule about separate
        // lists.
        int index_end = CSVData.GetListCount(CSVData.KEY.Neck);

        for (int index = 0; index < index_end; ++index)
        {
            if( from.Find( delegate ( NeckData NeckData ) { return NeckData.ID == index + 1; } ) == null )
            {
                from.Add( new NeckData( index + 1, false ) );
            }
        }

        for ( int index = 0; index < from.Count; ++index ) 
        { 
            to.Add( from[index].Clone() );
        }
    }
}

/// <summary>
/// Holds one store row: an ID, one identifier string for each platform, and the two increase
/// amounts named in the field comments.
/// </summary>
public class StoreBase
{
    public int ID;
    public string Android_ID;
    public string iOS_ID;
    public int rate; //루비 증가량
    public int time; //보상 시간 증가량
}

public class CSVReader
{
    /// <summary>
    /// Reads a csv TextAsset. The first line is the header; each row is keyed by its first cell
    /// and maps the header names to the cell texts. Blank lines are skipped; cells are trimmed.
    /// </summary>
    public static Dictionary<string, Dictionary<string, object>> ReadForDictionary(string path)
    {
        Dictionary<string, Dictionary<string, object>> list = new Dictionary<string, Dictionary<string, object>>();

        // A missing asset yields an empty table rather than an error.
        TextAsset data = Resources.Load<TextAsset>(path);
        if (data == null)
            return list;

        List<string> header = null;
        // Lines split only on '\n'. The '\r' of Windows line endings stays on the last cell until
        // SplitLine trims it.
        string[] lines = data.text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0)
                continue;

            List<string> cells = SplitLine(lines[i]);
            if (header == null)
            {
                header = cells;
                continue;
            }

            // A data row whose first cell is empty has no ID and is dropped.
            if (cells[0].Length == 0)
                continue;

            Dictionary<string, object> row = new Dictionary<string, object>();
            for (int j = 0; j < header.Count; j++)
            {
                // With header "ID,Price,Rate", the line "3,100" becomes ID "3", Price "100" and
                // Rate "", and Rate then converts to 0. Cells beyond the header are dropped, and a
                // repeated header name keeps the later column.
                row[header[j]] = j < cells.Count ? cells[j] : string.Empty;
            }
            // If two rows share an ID, the later row replaces the earlier one.
            list[cells[0]] = row;
        }

        return list;
    }

    static List<string> SplitLine(string line)
    {
        List<string> cells = new List<string>();
        // Quotes are not interpreted, so a comma inside a quoted cell still starts a new cell.
        foreach (string cell in line.Split(','))
            cells.Add(cell.Trim());
        return cells;
    }
}
