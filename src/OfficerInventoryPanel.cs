using System.Collections.Generic;
using NFLCfg;
using UnityEngine;

/// <summary>
/// The player's officers as cards; a card opens the officer's ID card. Opened to board an officer,
/// it lists only the officers of the ship's nation that are on no ship, and the ID card boards the
/// chosen one through the registered callback.
/// </summary>
public class OfficerInventoryPanel : BaseUIClass
{
    /// <summary>Where the inventory or the ID card was opened from.</summary>
    public enum OpenFromType
    {
        Normal,
        AboardOfficer,
        AboardPilot,
        CollectionBook,
        ShipOfficerDetail,
        StorePool,
    }

    /// <summary>A change of officers asked of the server (Req_ModifyOfficer.modifyType).</summary>
    public enum OfficerModifyType
    {
        Disembark = 1,
    }

    public OfficerIcon m_IconProtoType;

    private OpenFromType m_Type = OpenFromType.Normal;
    private int m_FilterNation = -1;
    private readonly List<OfficerIcon> m_Icons = new List<OfficerIcon>();

    /// <summary>While open, the list follows the server's changes of officers (kept first by NFLMain).</summary>
    private void OnEnable()
    {
        EventClass.AddListener(SToCEventCode.OfficerInfoChg, _receiveOfficerInfoChg);
    }

    private void OnDisable()
    {
        EventClass.RemoveListener(SToCEventCode.OfficerInfoChg, _receiveOfficerInfoChg);
    }

    private void _receiveOfficerInfoChg(SessionData sd)
    {
        _fill();
    }

    public void SetType(OpenFromType type)
    {
        m_Type = type;
    }

    public void RegistAboardCallbackToIDCard(IDCardPanel.AboardDel del)
    {
        UIManager.ins.GetCompByName<IDCardPanel>("IDCardPanel").RegistAboardCallback(del);
    }

    /// <summary>Lists only the officers of the nation that are on no ship.</summary>
    public void SetAboardFilter(ShipOfficerPanel.OpenPanelType type, int nationID)
    {
        m_FilterNation = nationID;
        _fill();
    }

    /// <summary>Shown with the return bar; hidden, it is back to listing every officer.</summary>
    public override void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
        ReturnPanel back = UIManager.ins.GetCompByName<ReturnPanel>("ReturnPanel");
        if (isVisible)
        {
            back.Open(ReturnPanel.OpenPanelType.OfficerInventory, m_Type == OpenFromType.Normal ? "MainMenuPanel" : "ShipOfficerPanel");
            _fill();
        }
        else
        {
            m_Type = OpenFromType.Normal;
            m_FilterNation = -1;
            if (back.GetNowType() == ReturnPanel.OpenPanelType.OfficerInventory)
            {
                back.SetVisible(false);
            }
        }
    }

    private void _fill()
    {
        List<WarsOfficerInfo> list = new List<WarsOfficerInfo>();
        foreach (WarsOfficerInfo info in Wars_Values.p_data.OfficerDic.Values)
        {
            if (m_FilterNation < 0 || (info.Nation == m_FilterNation && info.Dock < 0))
            {
                list.Add(info);
            }
        }
        while (m_Icons.Count < list.Count)
        {
            OfficerIcon icon = Instantiate(m_IconProtoType);
            icon.name = m_IconProtoType.name + m_Icons.Count;
            icon.transform.SetParent(m_IconProtoType.transform.parent);
            icon.RegistClickCallback(_onClickIcon);
            m_Icons.Add(icon);
        }
        for (int i = 0; i < m_Icons.Count; i++)
        {
            m_Icons[i].SetItem(i < list.Count ? list[i] : null);
        }
    }

    private void _onClickIcon(OfficerIcon icon)
    {
        WarsOfficerInfo info;
        if (Wars_Values.p_data.OfficerDic.TryGetValue(icon.GetServerID(), out info))
        {
            IDCardPanel card = UIManager.ins.GetCompByName<IDCardPanel>("IDCardPanel");
            card.SetOpenType(m_Type);
            card.SetVisible(true);
            card.SetOfficerInfo(info);
        }
    }
}
