/*
 * Polls keyboard shortcuts every frame, on PC builds only. Holding F1 shows the key label objects,
 * Q and E step the player's turnAngle through fixed levels, Y opens the battle chat panel and
 * Escape closes it. F1 is handled before the message box check, so the labels still toggle while a
 * box is open, but the other keys are blocked then. Q and E also need m_ShipOperateType2Obj to be
 * active and the chat panel to be closed. Y and Escape are skipped while BattleAircraftPanel's
 * center object is active.
 */
using UnityEngine;

public class BattlePCKeyEventHandler : MonoBehaviour
{
    public GameObject m_ShipOperateType2Obj;
    public GameObject[] m_KeyLabelObjList;

    void Update()
    {
        OnKeyEventOnPC();
    }

    void OnKeyEventOnPC()
    {
        if(!GameSetting.ins.IsPCPlatform)
            return;
        DealF1ShowKeyLabel();
        // While a message box is open, every other shortcut is ignored.
        if(MessageBox.ins.m_RootObj.activeSelf)
            return;
        DealQAndE();
        DealYAndEscInChat();
    }

    void DealF1ShowKeyLabel()
    {
        if(Input.GetKeyDown(KeyCode.F1))
        {
            // F1 down shows every label in m_KeyLabelObjList and F1 up hides them, so the labels
            // are visible only while the key is held.
            for(int i=0;i<m_KeyLabelObjList.Length;i++)
            {
                m_KeyLabelObjList[i].SetActive(true);
            }                 
        }
        if(Input.GetKeyUp(KeyCode.F1))
        {
            for(int i=0;i<m_KeyLabelObjList.Length;i++)
            {
                m_KeyLabelObjList[i].SetActive(false);
            }       
        }
    }

    void DealQAndE()
    {
        if(!m_ShipOperateType2Obj.activeSelf)
            return;

        if(UIManager.ins.GetCompByName<SendMsgPanel2>("SendMsgPanel2").gameObject.activeSelf)
            return;

        // Q moves turnAngle one step down the levels 1, 0.5, 0, -0.5, -1, with small tolerances so
        // that nearby float values count as a level. For example, 0.5 becomes 0, 0.3 also becomes
        // 0, and 0 becomes -0.5. At -1 or below no branch matches and the value stays unchanged.
        if(Input.GetKeyDown(KeyCode.Q))
        {
            if(NFLSceneManager.player.turnAngle>0.5001f)
            {
                NFLSceneManager.player.turnAngle=0.5f;
            }
            else if(NFLSceneManager.player.turnAngle>0.0001f&&NFLSceneManager.player.turnAngle<=0.5001f)
            {
                NFLSceneManager.player.turnAngle=0f;
            }
            else if(NFLSceneManager.player.turnAngle>-0.4999f&&NFLSceneManager.player.turnAngle<=0.0001f)
            {
                NFLSceneManager.player.turnAngle=-0.5f;
            }
            else if(NFLSceneManager.player.turnAngle>-1f&&NFLSceneManager.player.turnAngle<=-0.4999f)
            {
                NFLSceneManager.player.turnAngle=-1f;
            }

        }
        else if(Input.GetKeyDown(KeyCode.E))
        {
            if(NFLSceneManager.player.turnAngle<-0.5001f)
            {
                NFLSceneManager.player.turnAngle=-0.5f;
            }
            else if(NFLSceneManager.player.turnAngle>=-0.5001f&&NFLSceneManager.player.turnAngle<-0.0001f)
            {
                NFLSceneManager.player.turnAngle=0f;
            }
            else if(NFLSceneManager.player.turnAngle>=-0.0001f&&NFLSceneManager.player.turnAngle<0.4999f)
            {
                NFLSceneManager.player.turnAngle=0.5f;
            }
            else if(NFLSceneManager.player.turnAngle>=0.4999f&&NFLSceneManager.player.turnAngle<0.9999f)
            {
                NFLSceneManager.player.turnAngle=1f;
            }
        }
    }

    void DealYAndEscInChat()
    {
        if(UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel").m_CenterObj.activeSelf)
            return;

        // Y does nothing if the chat panel is already open; otherwise it opens SendMsgPanel2 and
        // hides SMSPanelForBattle2.
        if(Input.GetKeyDown(KeyCode.Y))
        {
            if(UIManager.ins.GetCompByName<SendMsgPanel2>("SendMsgPanel2").gameObject.activeSelf)
                return;
            UIManager.ins.GetCompByName<SendMsgPanel2>("SendMsgPanel2").SetVisible(true);
            UIManager.ins.GetCompByName<SMSPanel2>("SMSPanelForBattle2").SetVisible(false);
        }
        // Escape acts only while SendMsgPanel2 is open.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(!UIManager.ins.GetCompByName<SendMsgPanel2>("SendMsgPanel2").gameObject.activeSelf)
                return;
            UIManager.ins.GetCompByName<SendMsgPanel2>("SendMsgPanel2").SetVisible(false);

        }

    }
}
