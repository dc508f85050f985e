using UnityEngine;

/// <summary>
/// The lobby's main menu: plays the menu music and opens the dock's armor editor, the battle
/// mode choice, the officers, the dock's officers and the store.
/// </summary>
public class MainMenuPanel : BaseUIClass
{
    public string m_MusicName = "Menu_bgm";
    public GameObject m_ArmorBtn;
    public GameObject m_BattleBtn;
    public GameObject m_OfficerBtn;
    public GameObject m_ShipOfficerBtn;
    public GameObject m_StoreBtn;

    private void Awake()
    {
        UGUIListener.Get(m_ArmorBtn).onClick = OnClickArmorBtn;
        UGUIListener.Get(m_BattleBtn).onClick = OnClickBattleBtn;
        UGUIListener.Get(m_OfficerBtn).onClick = go => UIManager.ins.SetUIVisible<OfficerInventoryPanel>("OfficerInventoryPanel", true);
        UGUIListener.Get(m_ShipOfficerBtn).onClick = go => UIManager.ins.SetUIVisible<ShipOfficerPanel>("ShipOfficerPanel", true);
        UGUIListener.Get(m_StoreBtn).onClick = go => UIManager.ins.SetUIVisible<GameStorePanel>("GameStorePanel", true);
    }

    private void Start()
    {
        // A lobby newly loaded (after a battle too) starts its music again.
        if (SourceManager3.ins != null)
        {
            SourceManager3.ins.MenuMusicName = string.Empty;
        }
        SetVisible(true);
    }

    public override void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
        if (isVisible && SourceManager3.ins != null && SourceManager3.ins.MenuMusicName != m_MusicName)
        {
            SourceManager3.ins.MenuMusicName = m_MusicName;
            SourceManager3.ins.PlayMusic(m_MusicName);
        }
    }

    private void OnClickArmorBtn(GameObject go)
    {
        UIManager.ins.SetUIVisible<ArmorPanel>("ArmorPanel", true);
    }

    private void OnClickBattleBtn(GameObject go)
    {
        UIManager.ins.SetUIVisible<BattleModeSelectPanel>("BattleModeSelectPanel", true);
    }
}
