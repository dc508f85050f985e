/*
 * Shows the officers of the ship in the selected dock. Each time the panel is made visible, _fill
 * writes the ship's class name and gives each slot the officer whose dock and slot index match.
 * The server's answers to an officer change first close the matching wait box: the modify answer
 * then refills in place, the up answer shows the panel again.
 */
using System.Collections.Generic;
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The officers of the ship in the selected dock, one slot each; refreshed when the server answers
/// a boarding or a removal.
/// </summary>
public class ShipOfficerPanel : BaseUIClass
{
    public enum OpenPanelType
    {
        Ship,
        Pilot,
    }

    public Text m_ShipNameText;
    public List<OfficerSlotPanel> m_Slots;
    public GameObject m_ReturnBtn;

    private OpenPanelType m_OpenType = OpenPanelType.Ship;

    public OpenPanelType GetOpenType()
    {
        return m_OpenType;
    }

    public override void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
        if (isVisible)
        {
            _fill();
        }
    }

    private void _fill()
    {
        PlayerData p = Wars_Values.p_data;
        string name;
        // A ship class missing from the name table leaves name null.
        Wars_Values.typesShipNameDic.TryGetValue(p.p_ships[p.GetDockSelected()].shipClass, out name);
        m_ShipNameText.text = name;
        for (int i = 0; i < m_Slots.Count; i++)
        {
            WarsOfficerInfo officer = null;
            foreach (WarsOfficerInfo info in p.OfficerDic.Values)
            {
                // Sets is compared to the slot's list index; if two officers match, the last one
                // enumerated wins, and a slot with no match gets null.
                if (info.Dock == p.GetDockSelected() && info.Sets == i)
                {
                    officer = info;
                }
            }
            m_Slots[i].SetOfficerInfo(i, officer);
        }
    }

    private void _receiveModifyOfficer(SessionData sd)
    {
        MessageBox.GotoNext(MessageBoxType.ModifyOfficerWaiting);
        _fill();
    }

    private void _receiveUpOfficer(SessionData sd)
    {
        MessageBox.GotoNext(MessageBoxType.UpOfficer);
        UIManager.ins.SetUIVisible<ShipOfficerPanel>(name, true);
    }

    private void Awake()
    {
        UGUIListener.Get(m_ReturnBtn).onClick = go => UIManager.ins.SetUIVisible<MainMenuPanel>("MainMenuPanel", true);
        EventClass.AddListener(SToCEventCode.ModifyOfficer, _receiveModifyOfficer);
        EventClass.AddListener(SToCEventCode.UpOfficer, _receiveUpOfficer);
    }

    private void OnDestroy()
    {
        EventClass.RemoveListener(SToCEventCode.ModifyOfficer, _receiveModifyOfficer);
        EventClass.RemoveListener(SToCEventCode.UpOfficer, _receiveUpOfficer);
    }
}
