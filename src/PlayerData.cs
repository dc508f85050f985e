using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The logged-in player: the device and channel, the chosen server and what the game server says.
/// </summary>
public class PlayerData
{
    public int id;
    public string playerName;
    public int progress;
    public int serverID;
    public string ServerId;
    public string ServerName;
    public double timeOffset;

    public string imei = SystemInfo.deviceUniqueIdentifier;
    public string channelName = GameSetting.ins.channel;
    public string apkVersionName = Application.version;

    public int p_level;
    public int p_moneyG;
    public int p_moneyN;
    /// <summary>Unix seconds of the last win; 0 or less when there is none.</summary>
    public long lastWinTime;
    public List<PLAYERSHIP> p_ships = new List<PLAYERSHIP>();
    public int dockSelected;
    public TeamInfo teamInfo;
    public bool IsShowingPvpWaitTime;
    /// <summary>The chat ban from the server: chat is sent only while it is 0 or -2 .. -6 (BottomCtrl).</summary>
    public double ChatBanTimeStamp;

    /// <summary>A level change or tutorial check that came before anyone listened (LvLimitPanel replays it).</summary>
    public bool NeedChgHandler;
    public bool NeedCheckGuideHandler;
    private System.Action<int> m_LevelChgCallback;
    private System.Action m_CheckGuideCallback;

    public void SetLevelChgCallback(System.Action<int> callback)
    {
        m_LevelChgCallback += callback;
    }

    public void RemoveLevelChgCallback(System.Action<int> callback)
    {
        m_LevelChgCallback -= callback;
    }

    public void SetCheckGuideCallback(System.Action callback)
    {
        m_CheckGuideCallback += callback;
    }

    public void RemoveCheckGuideCallback(System.Action callback)
    {
        m_CheckGuideCallback -= callback;
    }

    /// <summary>Sets the level; a change goes to the level-change listener, or waits for one.</summary>
    public void SetLevel(int level)
    {
        if (level == p_level)
        {
            return;
        }
        p_level = level;
        if (m_LevelChgCallback != null)
        {
            m_LevelChgCallback(level);
        }
        else
        {
            NeedChgHandler = true;
        }
    }

    /// <summary>A tutorial check is due: the listener checks now, or the first one to come does.</summary>
    public void CheckGuide()
    {
        if (m_CheckGuideCallback != null)
        {
            m_CheckGuideCallback();
        }
        else
        {
            NeedCheckGuideHandler = true;
        }
    }

    /// <summary>The index in p_ships of the dock the player has chosen.</summary>
    public int GetDockSelected()
    {
        return dockSelected;
    }

    /// <summary>
    /// The ship in a dock: its class, displacement and armor (tenths of an inch).
    /// </summary>
    public class PLAYERSHIP
    {
        public int shipClass;
        public int displacement;
        public ARMOR armor = new ARMOR();
        public MsgClass.ShipInfo shipInfo;
    }

    public class ARMOR
    {
        public int beltArmorF;
        public int beltArmorM;
        public int beltArmorR;
        public int deckArmorF;
        public int deckArmorM;
        public int deckArmorR;
    }

    /// <summary>
    /// The player's team while matchmaking: the member with memberID 0 leads.
    /// </summary>
    public class TeamInfo
    {
        public List<TeamMember> members = new List<TeamMember>();
    }

    public class TeamMember
    {
        public int memberID;
        public int playerID;
    }

    /// <summary>The player's officers by server ID.</summary>
    public Dictionary<int, NFLCfg.WarsOfficerInfo> OfficerDic = new Dictionary<int, NFLCfg.WarsOfficerInfo>();
    /// <summary>The player's items: goods ID to count.</summary>
    public Dictionary<int, int> ItemDic = new Dictionary<int, int>();
    /// <summary>The player's recruit tickets by draw type.</summary>
    public Dictionary<int, MsgClass.PlayerDrawInfo> DrawInfoDic = new Dictionary<int, MsgClass.PlayerDrawInfo>();

    public int p_dockOwned
    {
        get { return p_ships.Count; }
    }

    public void SetDockSelected(int dock)
    {
        dockSelected = dock;
    }

    public int GetItemCount(int goodsID)
    {
        int count;
        return ItemDic.TryGetValue(goodsID, out count) ? count : 0;
    }
}
