/*
 * Opens the battle statistics panel when this object is clicked and, on PC, toggles it with the
 * Tab key, checked every frame in Update. Tab is ignored while the message box, the second
 * send-message panel or the aircraft panel's centre view is showing, and each toggle also hides
 * the cursor and sets its lock mode.
 */
using UnityEngine;

public class BattleStatisticsBtn : MonoBehaviour
{
    private void Start()
    {
        UGUIListener.Get(gameObject).onClick = OnClickBtn;
    }

    private void OnDestroy()
    {
        UGUIListener.Get(gameObject).onClick = null;
    }


    /// <summary>
    /// A click only opens the panel. It is closed by Tab or by the panel's own background click.
    /// </summary>
    private void OnClickBtn(GameObject obj)
    {
        UIManager.ins.GetCompByName<BattleStatisticsPanel>("BattleStatisticsPanel").SetVisible(true);
    }
    void Update()
    {
        OnKeyEventOnPC();
    }
    void OnKeyEventOnPC()
    {
        if (!GameSetting.ins.IsPCPlatform) { return; }
        if (MessageBox.ins.m_RootObj.activeSelf) { return; }
        if (UIManager.ins.GetCompByName<SendMsgPanel2>("SendMsgPanel2").gameObject.activeSelf) { return; }
        if (UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel").m_CenterObj.activeSelf) { return; }
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // Visibility is read from the panel's game object before the toggle, so the new state
            // is the inverse of the old one.
            bool wasVisible = UIManager.ins.GetCompByName<BattleStatisticsPanel>("BattleStatisticsPanel").gameObject.activeSelf;
            UIManager.ins.GetCompByName<BattleStatisticsPanel>("BattleStatisticsPanel").SetVisible(!wasVisible);
            Cursor.visible = false;
            // wasVisible is the state before the toggle, so opening leaves the cursor unlocked and
            // closing locks it again; the cursor stays hidden either way.
            Cursor.lockState = wasVisible ? CursorLockMode.Locked : CursorLockMode.None;
        }
    }
}
