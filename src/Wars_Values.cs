using System.Collections.Generic;
using NFLCfg;

/// <summary>
/// Values shared across the game.
/// </summary>
public static class Wars_Values
{
    /// <summary>World units per kilometre of config distance.</summary>
    public static float DistanceRate = 50f;

    /// <summary>Sound name to its Resources path; an empty path means there is nothing to load.</summary>
    public static Dictionary<string, string> AudioPathDic = new Dictionary<string, string>();

    private static Dictionary<int, string> _stringsDic;

    /// <summary>The UI strings by id, from the WarsString table.</summary>
    public static Dictionary<int, string> stringsDic
    {
        get
        {
            if (_stringsDic == null)
            {
                _stringsDic = new Dictionary<int, string>();
                foreach (KeyValuePair<int, WarsStringCfg> pair in CfgMgr.Instance.GetUniqueDic<WarsStringCfg>(CfgType.WarsString))
                {
                    _stringsDic[pair.Key] = pair.Value.Text;
                }
            }
            return _stringsDic;
        }
    }

    public static PlayerData p_data = new PlayerData();

    /// <summary>Loads icons and effects from the asset bundles.</summary>
    public static AssetBundleHandler ab_handler = new AssetBundleHandler();

    /// <summary>The ship class's data from the ship table.</summary>
    public static Wars_ObjectData ShipInfo(int shipClass)
    {
        WarsShipCfg row = CfgMgr.Instance.GetFromUniqueDic<WarsShipCfg>(CfgType.WarsShip, shipClass);
        return row == null ? null : new Wars_ObjectData { objectName = row.Name, shipData = new[] { row } };
    }

    public static SDKPlayerInfo playerSDKInfo = new SDKPlayerInfo();

    public static string resourceVer = "1.0.0";

    /// <summary>Whether this is the first start of the game since launch.</summary>
    public static bool isFirsted = true;

    /// <summary>The battle the server formed; set when it starts.</summary>
    public static MsgClass.Ans_BattleStart CombatData;

    /// <summary>Whether the battle's map is open, and which map the map button opens.</summary>
    public static bool isInMap;
    public static BattleMapType currentMapType = BattleMapType.Ship;

    /// <summary>Forgets the previous login's player.</summary>
    public static void ClearPersonalData()
    {
        p_data = new PlayerData();
    }

    private static Dictionary<int, string> _typesShipNameDic;

    /// <summary>The ship classes' names, from the ship table.</summary>
    public static Dictionary<int, string> typesShipNameDic
    {
        get
        {
            if (_typesShipNameDic == null)
            {
                _typesShipNameDic = new Dictionary<int, string>();
                foreach (KeyValuePair<int, WarsShipCfg> pair in CfgMgr.Instance.GetUniqueDic<WarsShipCfg>(CfgType.WarsShip))
                {
                    _typesShipNameDic[pair.Key] = pair.Value.Name;
                }
            }
            return _typesShipNameDic;
        }
    }
}
