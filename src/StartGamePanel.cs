/*
 * Controls the start screen. On wake it clears personal data, wires four click handlers, and
 * either shows its own account entry or hands login to SDKHandler, depending on
 * GameSetting.ins.IsUseOwnLogin. Start logs an analytics event, creates the purchaser object,
 * plays music and picks the quick or normal login set from the stored account. Clicks either open
 * the login part and ask LoginPanel for a normal or quick login, or call SDKHandler.ins.Login when
 * own login is off. On PC, Return triggers the same path as clicking the region.
 */
using UnityEngine;
using System.Collections;
using NFLCfg;
using System.Collections.Generic;
using System.Text;

//用於遊戲一開始的介面
public class StartGamePanel : MonoBehaviour {
    public GameObject m_StartGamePanelMainObj;
    public GameObject m_NormalLoginSet;
    public GameObject m_QuickLoginSet;//快速登入

    public GameObject m_LoginPanelMask;
    public GameObject m_LoginPart;

    public GameObject m_StartGameObj;	//開始遊戲 > 輸入Account及password
    public GameObject m_StartGameBtn;	//開始遊戲按鈕
    public GameObject m_QuickStartBtn;	//快速登入按鈕
    public GameObject m_AccountLoginBtn;//開始遊戲 > Account Login按鈕
    public GameObject m_ClearQuickRegBtn;//移除快速登入資訊

    public LoginPanel loginPanel;
    public GameObject m_ClickRegionObj;
    public GameObject m_NoticeContentObj;
    public GameObject m_SettingBtn;
    public GameObject m_SettingMainObj;

    void Awake()
    {
        AddDelegate();
        Wars_Values.ClearPersonalData();
        if (GameSetting.ins.IsUseOwnLogin)
        {
            m_StartGameObj.SetActive(true);
        }
        else
        {
            SDKHandler.ins.Login();
        }
    }

    void Start ()
    {
        GameAnalysticsHandler._ins.SetEvent(GameAnalysticsHandler.EventEnum.EnterStartGamePanel);
        MonoSingleton<Purchaser>.Instance.CreatePurchaserObj();
        if (SourceManager3.ins != null) SourceManager3.ins.PlayMusic("login_interface");
        if (!m_StartGamePanelMainObj.activeSelf)
            m_StartGamePanelMainObj.SetActive(true);
        loginPanel.InitLocalSetting();
        InitializeStartGamePanelUI();
    }

    public void InitializeStartGamePanelUI()
    {
        // With no stored account only the quick-login set is shown, and any stored account shows
        // the normal set instead; the clear-quick-registration button is hidden in both cases.
        if (Singleton<NFLDataMgr>.Instance.GetString("NFLAcount") == string.Empty)
        {
            m_NormalLoginSet.SetActive(false);
            m_QuickLoginSet.SetActive(true);
        }
        else
        {
            m_NormalLoginSet.SetActive(true);
            m_QuickLoginSet.SetActive(false);
        }
        m_StartGamePanelMainObj.SetActive(true);
        m_ClearQuickRegBtn.SetActive(false);
    }

    void AddDelegate()
    {
        // Assigning with = replaces any handler already on these objects; RemoveDelegate sets the
        // same four back to null.
        UGUIListener.Get(m_ClickRegionObj).onClick = OnClickClickRegion;
        UGUIListener.Get(m_AccountLoginBtn).onClick = OnClickAccountLogin;
        UGUIListener.Get(m_QuickStartBtn).onClick = OnClickQuickLogin;
        UGUIListener.Get(m_SettingBtn).onClick = OnClickSettingBtn;
    }

    public void RemoveDelegate()
    {
        UGUIListener.Get(m_ClickRegionObj).onClick = null;
        UGUIListener.Get(m_AccountLoginBtn).onClick = null;
        UGUIListener.Get(m_QuickStartBtn).onClick = null;
        UGUIListener.Get(m_SettingBtn).onClick = null;
    }

    void OnDestroy()
    {

    }

    //若點擊此東西則會跑到登入畫面
    void OnClickClickRegion(GameObject obj)
    {
        // The same click does different things depending on the setting. With own login it swaps
        // the start panel for the login part and requests a normal login; otherwise it calls the
        // SDK login.
        if (GameSetting.ins.IsUseOwnLogin)
        {
            NoticePanelCtrl._ins.SetVisible(false);
            Wars_Values.isFirsted = false;
            m_LoginPanelMask.SetActive(true);
            m_LoginPart.SetActive(true);
            m_StartGamePanelMainObj.SetActive(false);
            loginPanel.CallForNormalLogin();
        }
        else
        {
            SDKHandler.ins.Login();
        }
    }

    void OnClickAccountLogin(GameObject obj)
    {
        if (GameSetting.ins.IsUseOwnLogin)
        {
            NoticePanelCtrl._ins.SetVisible(false);
            Wars_Values.isFirsted = false;
            m_LoginPanelMask.SetActive(true);
            m_LoginPart.SetActive(true);
            m_StartGamePanelMainObj.SetActive(false);
        }
        else
        {
            SDKHandler.ins.Login();
        }
        m_StartGamePanelMainObj.SetActive(false);
    }

    void OnClickQuickLogin(GameObject obj)
    {
        NoticePanelCtrl._ins.SetVisible(false);
        Wars_Values.isFirsted = false;
        m_LoginPanelMask.SetActive(true);
        m_LoginPart.SetActive(true);
        m_StartGamePanelMainObj.SetActive(false);
        // Unlike the other handlers, this one does not check IsUseOwnLogin, so quick login always
        // goes through LoginPanel.
        loginPanel.CallForQuickLogin();
    }

    void Update()
    {
        OnKeyEventOnPC();
    }

    void OnKeyEventOnPC()
    {
        if (!GameSetting.ins.IsPCPlatform)
            return;

        if (Input.GetKeyDown(KeyCode.Return))
        {
            if (GameSetting.ins.IsUseOwnLogin)
            {
                // Return acts only while the account entry is showing and the notice content is
                // not.
                if (m_StartGameObj.activeSelf && !m_NoticeContentObj.activeSelf)
                {
                    StartCoroutine(DelayKeyEvent());
                }
            }
        }
    }

    IEnumerator DelayKeyEvent()
    {
        // The click runs on the next frame, not in the same Update as the key press.
        yield return null;
        OnClickClickRegion(null);
        StopCoroutine("DelayKeyEvent");
    }

    void SetIsSavedNFLDataToOutFile()
    {
        if (PlayerPrefs.HasKey("IsSavedNFLDataToOutFile"))
        {
            if (PlayerPrefs.GetInt("IsSavedNFLDataToOutFile") == 1)
            {
                return;
            }
            else
            {
                PlayerPrefs.SetInt("IsSavedNFLDataToOutFile", 1);
                PlayerPrefs.Save();
            }
        }
        else
        {
            PlayerPrefs.SetInt("IsSavedNFLDataToOutFile", 1);
            PlayerPrefs.Save();
        }
    }

    void OnClickSettingBtn(GameObject obj)
    {
        m_SettingMainObj.SetActive(true);
    }
}
