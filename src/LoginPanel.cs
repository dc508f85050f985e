/*
 * Runs the game's login screen: account login, manual and fast (random) registration,
 * password-recovery requests and SDK login all go as HTTP form posts to a web login service whose
 * JSON answers fill a shared WebLoginInfo. A successful web login then loads the game server list,
 * highlights one entry and, when the player confirms (or at once on the quick paths), opens a TCP
 * connection whose connected callback sends the game-server login request. The server's login
 * answer fills the player data, saves the chosen server and, for self-registered accounts, the
 * credentials. InitLocalSetting must run first to hook up the UI, network and SDK handlers, and
 * OnDestroy removes them again.
 */
using LitJson;
using NFLCfg;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity component whose public fields are UI objects assigned in the scene; the private fields
/// below hold the login state that the coroutines and network callbacks share.
/// </summary>
public class LoginPanel : MonoBehaviour
{
    #region 继承自MonoBehaviour

    /// <summary>
    /// Polls the keyboard every frame; OnKeyEventOnPC returns at once except on PC builds with no
    /// message box open.
    /// </summary>
    void Update()
    {
        OnKeyEventOnPC();
    }

    private void OnDestroy()
    {
        RemoveDelegate();
        StopAllCoroutines();
    }

    #endregion 继承自MonoBehaviour

    /// <summary>
    /// Chooses the branch that _receiveConnected and _receiveLogin take; Login makes
    /// _receiveConnected build and send Req_Login.
    /// </summary>
    private LoginModule m_CurShowModule = LoginModule.Login;
    public StartGamePanel m_GameStartScreen;
    /// <summary>
    /// Sent as the gameId field of every web form: login, registration, password recovery and
    /// server list.
    /// </summary>
    public static int MGameId = 31065;

    #region UI对象

    /// <summary>
    /// Read only in _receiveLogin, where FastRegister together with the SelectServer module makes
    /// it save the random account instead of the typed one.
    /// </summary>
    private SelectServerFrom m_SelectServerFrom;
    /// <summary>
    /// Starts at the enum's zero value NFLSelf, so _receiveLogin saves typed credentials unless
    /// WebLoginSDKResult has switched this to SDK.
    /// </summary>
    private LoginPanel.LoginType m_LoginType;
    /// <summary>
    /// Created on first use by the JSON parsers and then reused, so each web login overwrites its
    /// fields; _receiveConnected and _receiveLogin read it afterwards.
    /// </summary>
    private WebLoginInfo m_WebLoginInfo;

    //共用
    public GameObject m_CommonUIRoot;

    //登录界面
    public GameObject m_LoginPart;
    public GameObject m_EnterGame;
    public Text m_EnterGameText;
    public GameObject m_RegisterNew;
    public Toggle m_RememberAccount;
    public GameObject m_ForgetCodeBtn;
    public InputField m_AccountInput;
    public InputField m_PasswordInput;
    public GameObject m_ReturnBtn;
    public Text m_CurrentAccountText;
    /// <summary>
    /// True on the login-button path and false on the quick-login path; it decides whether
    /// credentials are saved and whether a web login shows the server list or connects straight
    /// away.
    /// </summary>
    private bool m_IsEnterGame = true;
    //新注册界面
    public GameObject m_RegisterNewRoot;
    public GameObject m_RegImmediately;
    public GameObject m_CancleReg;
    public InputField m_NewAccount;
    public InputField m_NewPassword;
    public InputField m_NewPassword2;
    public GameObject ForgetPassword;
    /// <summary>
    /// Set after a fast registration succeeds.
    /// </summary>
    private bool m_IsNewRegAccount;
    /// <summary>
    /// Random account and password from the latest WebRegFast attempt; _receiveLogin saves them
    /// when the screen came from a fast registration.
    /// </summary>
    private string m_RandomName = string.Empty;
    private string m_RandomCode = string.Empty;
    //选服
    private ServerInfo m_CurServer = null;//当前所选服务器
    /// <summary>
    /// The previously highlighted list item and its data, kept so its label can be set back to the
    /// normal colour when another server is clicked.
    /// </summary>
    private ServerInfo LastServerInfo = null;
    private GameObject LastServerObj = null;
    [SerializeField]
    private Transform m_ServerStateTrans;
    public GameObject m_ServerRegionPrefab;
    public GameObject m_ServerPrefab;
    public GameObject m_SDKBtn; //是否显示SDK登录按钮
    /// <summary>
    /// Set when the server list fetch failed; that failure already showed its own message, so
    /// GotoGameFunc and FastRegEnterGame then skip the "no server selected" prompt.
    /// </summary>
    private bool m_IsGetServersError = false;
    public GameObject m_SelectServerObj;
    public GameObject m_SelectServerReturnBtn;
    public Image m_CurSelectState;
    public Text m_CurSelectName;
    public GameObject m_GotoGameBtn;
    /// <summary>
    /// RGBA hex strings put into rich-text &lt;color=#...&gt; tags for server names; the last two
    /// are the list label colours for unselected and selected entries.
    /// </summary>
    private string Red = "FF000AFF";
    private string Yellow = "FFC400FF";
    private string Green = "2EF400FF";
    private string Gray = "C0BFC0FF";
    private string BtnText_Normal = "A7AFB3FF";
    private string BtnText_Selected = "FFFFFFFF";
    public GameObject m_ServerItemPrefab;
    public Transform m_ServersParent;
    /// <summary>
    /// Selection background that is reparented under the clicked item; it is parked under
    /// m_ScrollViewTrans before the items are destroyed so that DestroyImmediate does not take it
    /// with them.
    /// </summary>
    public RectTransform m_SelectBkTrans;
    public RectTransform m_ScrollViewTrans;
    //重复登录提示界面
    public GameObject m_TipsRoot;
    public Text m_TipsContentText;
    public GameObject m_TipsCancelBtn;
    public Text m_TipsCancelText;
    public GameObject m_TipsOKBtn;
    public Text m_TipsOKText;

    #endregion UI对象

    /// <summary>
    /// Must be called once before the panel is used; a second call would add the += handlers a
    /// second time. It restores the remember-account toggle, the saved credentials and the last
    /// server reached.
    /// </summary>
    public void InitLocalSetting()
    {
        AddDelegate();
        // When the key exists, the toggle follows the stored 1 or 0. On a first run the toggle's
        // scene value is written as the initial setting instead, and the saved fields are loaded
        // the same way in both cases.
        if (PlayerPrefs.HasKey("IsSaveNFLCount"))
        {
            m_RememberAccount.isOn = PlayerPrefs.GetInt("IsSaveNFLCount") == 1;
            if (m_RememberAccount.isOn)
            {
                m_AccountInput.text = Singleton<NFLDataMgr>.Instance.GetString("NFLAcount");
                m_PasswordInput.text = Singleton<NFLDataMgr>.Instance.GetString("NFLPassword");
            }
        }
        else
        {
            PlayerPrefs.SetInt("IsSaveNFLCount", m_RememberAccount.isOn ? 1 : 0);
            PlayerPrefs.Save();
            if (m_RememberAccount.isOn)
            {
                m_AccountInput.text = Singleton<NFLDataMgr>.Instance.GetString("NFLAcount");
                m_PasswordInput.text = Singleton<NFLDataMgr>.Instance.GetString("NFLPassword");
            }
        }

        // All three server keys must be present; a partial set is deleted so that later runs never
        // restore half a server.
        if (PlayerPrefs.HasKey("NFLServerIP") && PlayerPrefs.HasKey("NFLServerPort")
            && PlayerPrefs.HasKey("NFLServerShowName"))
        {
            // Only Host, Port and ServerName are set here, so GetRecommendServerAndShow later
            // matches this entry against the list by Host and Port, not by ServerID.
            if (m_CurServer == null)
            {
                m_CurServer = new ServerInfo();
            }
            m_CurServer.Host = PlayerPrefs.GetString("NFLServerIP");
            m_CurServer.Port = PlayerPrefs.GetString("NFLServerPort");
            m_CurServer.ServerName = PlayerPrefs.GetString("NFLServerShowName");
        }
        else
        {
            PlayerPrefs.DeleteKey("NFLServerIP");
            PlayerPrefs.DeleteKey("NFLServerPort");
            PlayerPrefs.DeleteKey("NFLServerShowName");
            PlayerPrefs.Save();
        }
        ForgetPassword.GetComponent<Text>().text = Wars_Values.stringsDic[36];
    }

    #region 添加/移除事件

    /// <summary>
    /// Wires every UI, network and SDK handler. Buttons hooked with = replace any earlier handler,
    /// while += handlers stack, so this must be balanced by RemoveDelegate.
    /// </summary>
    private void AddDelegate()
    {
        AddNetworkEvent();

        UGUIListener.Get(ForgetPassword).onClick += OnClickForgetPassword;
        UGUIListener.Get(m_EnterGame).onClick += OnClickEnterGame;
        UGUIListener.Get(m_RegisterNew).onClick += OnClickRegisterNew;
        m_RememberAccount.onValueChanged.AddListener(OnClickRememberAccount);
        // Assignment rather than +=, so RemoveDelegate clears it by setting null.
        UGUIListener.Get(m_ForgetCodeBtn).onClick = OnClickForgetCodeBtn;

        EventClass.OnInputChange += OnInputChanged;

        UGUIListener.Get(m_ReturnBtn).onClick = this.ReturnToGameStart;

        //注册
        UGUIListener.Get(m_RegImmediately).onClick += OnClickRegImmediately;
        UGUIListener.Get(m_CancleReg).onClick += OnClickCancleReg;

        //选服
        UGUIListener.Get(m_SelectServerReturnBtn).onClick = OnClickSelectServerReturnBtn;
        UGUIListener.Get(m_GotoGameBtn).onClick = OnClickGotoGameBtn;
        UGUIListener.Get(m_SDKBtn).onClick = OnClickSDKBtn;

        // These SDK callbacks are single static fields, so only the most recently set-up panel
        // receives SDK results.
        EventClass.OnSdkLogin = _receiveSdkLogin;
        EventClass.OnSdkLoginError = _receiveSdkLoginError;
        EventClass.OnSdkLoginCancel = _receiveSdkLoginCancel;
        EventClass.OnSdkSwitchCount = _receiveSdkSwitchCount;
        EventClass.OnSdkSwitchCountError = _receiveSdkSwitchCountError;
        EventClass.OnSdkSwitchCountCancel = _receiveSdkSwitchCountCancel;
    }

    /// <summary>
    /// Mirrors AddDelegate. Handlers added with += are removed with -=, and ones set with = are set
    /// to null. It also asks m_GameStartScreen to drop its own handlers, so that field must be
    /// assigned or OnDestroy throws.
    /// </summary>
    private void RemoveDelegate()
    {
        RemoveNetworkEvent();

        UGUIListener.Get(ForgetPassword).onClick -= OnClickForgetPassword;
        UGUIListener.Get(m_EnterGame).onClick -= OnClickEnterGame;
        UGUIListener.Get(m_RegisterNew).onClick -= OnClickRegisterNew;
        m_RememberAccount.onValueChanged.RemoveListener(OnClickRememberAccount);
        UGUIListener.Get(m_ForgetCodeBtn).onClick = null;

        EventClass.OnInputChange -= OnInputChanged;

        UGUIListener.Get(m_ReturnBtn).onClick = null;

        UGUIListener.Get(m_RegImmediately).onClick -= OnClickRegImmediately;
        UGUIListener.Get(m_CancleReg).onClick -= OnClickCancleReg;

        UGUIListener.Get(m_SelectServerReturnBtn).onClick = null;
        UGUIListener.Get(m_GotoGameBtn).onClick = null;
        UGUIListener.Get(m_SDKBtn).onClick = null;

        //由静态变量保管的委托需要清除
        EventClass.OnSdkLogin = null;
        // Assigning null clears whatever is held in these fields, including handlers that other
        // code may have set.
        EventClass.OnSdkLoginError = null;
        EventClass.OnSdkLoginCancel = null;
        EventClass.OnSdkSwitchCount = null;
        EventClass.OnSdkSwitchCountError = null;
        EventClass.OnSdkSwitchCountCancel = null;

        m_GameStartScreen.RemoveDelegate();
    }

    /// <summary>
    /// Connect failure and connect error share one handler, so both show the same message.
    /// </summary>
    private void AddNetworkEvent()
    {
        NetManager.AddCallbackOnConnectFail(_receiveConnectError);
        NetManager.AddCallbackOnConnectError(_receiveConnectError);
        NetManager.AddCallbackOnDisConnected(_receiveDisConnected);

        // Game-server answers are routed by event code: the login answer and the
        // recommended-server answer.
        EventClass.AddListener(SToCEventCode.MsgAns_Login, _receiveLogin);
        EventClass.AddListener(SToCEventCode.MsgAns_RecommendServer, _receiveRecommendServer);
    }

    private void RemoveNetworkEvent()
    {
        NetManager.RemoveCallbackOnConnectFail(_receiveConnectError);
        NetManager.RemoveCallbackOnConnectError(_receiveConnectError);
        NetManager.RemoveCallbackOnDisConnected(_receiveDisConnected);

        EventClass.RemoveListener(SToCEventCode.MsgAns_Login, _receiveLogin);
        EventClass.RemoveListener(SToCEventCode.MsgAns_RecommendServer, _receiveRecommendServer);
    }

    #endregion

    #region 网络事件

    /// <summary>
    /// Passed to NetManager.ConnectAsync by GotoGameFunc and FastRegEnterGame. It needs
    /// m_WebLoginInfo filled by a web login, because the request is built from its key, expiry and
    /// IDs.
    /// </summary>
    public void _receiveConnected(SocketTcp socketTcp)
    {
        DebugHandler.Log("_receiveConnected");
        if (m_CurShowModule == LoginModule.SelectServer)
        {
        }
        else if (m_CurShowModule == LoginModule.Login)
        {
            // The string IDs from the web answer are turned into ints with Convert.ToInt32, which
            // throws if the service sent a non-numeric value; locale, version and resource version
            // come from the client.
            MsgClass.Req_Login msg = new MsgClass.Req_Login();
            msg.certStr = m_WebLoginInfo.key;
            msg.channel = Wars_Values.p_data.channelName;
            msg.expireTime = m_WebLoginInfo.expireTime;
            DebugHandler.Log("m_WebLoginInfo.expireTime: " + m_WebLoginInfo.expireTime);
            msg.identity = Convert.ToInt32(m_WebLoginInfo.playerInfo.Identity);
            msg.imei = Wars_Values.p_data.imei;
            msg.locale = (int)Singleton<CommonFunc>.Instance.GetUsedLanguage();
            msg.platType = Convert.ToInt32(m_WebLoginInfo.userInfo.PlatType);
            msg.playerID = Convert.ToInt32(m_WebLoginInfo.playerInfo.PlayerID);
            msg.sex = sex;
            msg.userID = Convert.ToInt32(m_WebLoginInfo.playerInfo.UserID);
            msg.ver = GameSetting.ins.version;
            msg.resourceVer = Wars_Values.resourceVer;
            NetManager.Send(msg, CToSEventCode.MsgReq_Login, null);
        }
    }

    public void _receiveConnectError()
    {
        DebugHandler.LogError("LoginPanel.OnConnectError");
        // Dismisses the Login-type "connecting" box that GotoGameFunc and FastRegEnterGame open,
        // then shows message 1015.
        MessageBox.GotoNext(MessageBoxType.Login);
        MessageBox.Show(new MessageBoxInfo { contentStrId = 1015 });
    }

    public void _receiveDisConnected()
    {
        DebugHandler.LogError("LoginPanel._receiveDisConnected");
        // Only dismisses the connecting box; no further message is shown on disconnect.
        MessageBox.GotoNext(MessageBoxType.Login);
    }

    /// <summary>
    /// Handles the game server's login answer. It copies the player name, progress and time offset
    /// into Wars_Values.p_data, records the server, persists it with SaveLocalServer, and for
    /// self-registered accounts stores the credentials.
    /// </summary>
    private void _receiveLogin(SessionData sd)
    {
        DebugHandler.Log("LoginPanel._receiveLogin");
        GameAnalysticsHandler._ins.SetEventGameProgress(GameAnalysticsHandler.GameProgressEnum.NFLLoginGameServer);
        MsgClass.Ans_Login msg = sd.getData<MsgClass.Ans_Login>();
        Wars_Values.p_data.playerName = msg.playerName;
        Wars_Values.p_data.id = Convert.ToInt32(m_WebLoginInfo.playerInfo.PlayerID);
        DebugHandler.Log("playerID:" + m_WebLoginInfo.playerInfo.PlayerID);
        Wars_Values.p_data.progress = msg.progress;
        DebugHandler.Log("PlayerProgress:" + msg.progress);
        // m_CurServer must be a list entry here, with a numeric ServerID; the entry restored from
        // PlayerPrefs is replaced by its list match before any connection is made.
        Wars_Values.p_data.serverID = Convert.ToInt32(m_CurServer.ServerID);
        GameAnalysticsHandler._ins.SetGameServer(m_CurServer.ServerID.ToString());
        Wars_Values.p_data.timeOffset = msg.timeOffset;
        // Saving only after the game server answers means that only servers actually logged into
        // are restored next time.
        SaveLocalServer();

        if (m_LoginType == LoginType.NFLSelf)
        {
            string accountStr = string.Empty;
            string pwStr = string.Empty;
            if (m_CurShowModule == LoginModule.SelectServer && m_SelectServerFrom == SelectServerFrom.FastRegister)
            {
                //显示选服界面且是快速注册
                accountStr = m_RandomName;
                pwStr = m_RandomCode;
            }
            else
            {
                // Takes the login inputs when the Login module is shown and the registration
                // inputs otherwise.
                accountStr = m_CurShowModule == LoginModule.Login ? m_AccountInput.text : m_NewAccount.text;
                pwStr = m_CurShowModule == LoginModule.Login ? m_PasswordInput.text : m_NewPassword.text;
            }
            // Quick login (m_IsEnterGame false) leaves the stored credentials as they were.
            if (m_IsEnterGame)
            {
                Singleton<NFLDataMgr>.Instance.SetString("NFLAcount", accountStr);
                Singleton<NFLDataMgr>.Instance.SetString("NFLPassword", pwStr);
            }
            SetIsSavedNFLDataToOutFile();
        }
    }

    /// <summary>
    /// The recommended server ID arrives as a number and is kept as a string to match
    /// ServerInfo.ServerID. The name is looked up in m_ServersInfoList, so the list must already be
    /// loaded, and pressing OK goes to that server.
    /// </summary>
    private void _receiveRecommendServer(SessionData sd)
    {
        DebugHandler.Log("1007 LoginPanel._receiveRecommendServer");
        RecommendServerID = sd.getData<MsgClass.Ans_RecommendServer>().recommendSvrID.ToString();
        string recommendName = GetRecommendServerInfo(m_ServersInfoList, RecommendServerID).ServerName;
        MessageBox.Show(new MessageBoxInfo
        {
            contentStr = Wars_Values.stringsDic[78] + recommendName + Wars_Values.stringsDic[79],
            okDelegate = GoToLastBattleServer
        });
    }

    /// <summary>
    /// Selects the recommended server, highlights it by simulating a click on its list item, then
    /// starts the connection as the Go button would.
    /// </summary>
    private bool GoToLastBattleServer()
    {
        m_CurServer = GetRecommendServerInfo(m_ServersInfoList, RecommendServerID);
        // The path depends on ShowServers naming each item root "Server" plus its ID and on the
        // prefab having ClickBK under a child named Temp.
        string objName = "Server" + m_CurServer.ServerID.ToString() + "/Temp/ClickBK";
        GameObject serverClickObj = m_ServersParent.Find(objName).gameObject;
        OnClickServer(serverClickObj);
        GotoGameFunc();
        return true;
    }

    #endregion 网络事件

    #region UI事件

    #region 登录界面

    private void OnClickForgetPassword(GameObject go)
    {
        OnMessageForgetPassword();
    }

    /// <summary>
    /// Opens the password-recovery input dialog, prefilled with the typed account or showing a
    /// placeholder hint when that field is empty. The recovery error cases also use it as their OK
    /// callback, so the dialog reopens for another try.
    /// </summary>
    private bool OnMessageForgetPassword()
    {
        MessageBoxInfo info = new MessageBoxInfo();
        info.isShowCancel = true;
        info.isShowOk = true;
        info.cancelStr = Wars_Values.stringsDic[3533];
        info.isShowInput = true;
        info.isShowContent = false;
        // The login name typed into the dialog is capped at 50 characters.
        info.inputLengthLimit = 50;
        info.inputTipsStr = Wars_Values.stringsDic[15017];
        info.IsBigWin = true;
        if (m_AccountInput.text != string.Empty)
        {
            info.isShowInputDefaultStr = true;
            info.InputDefaultStr = m_AccountInput.text;
        }
        else
        {
            info.isShowInputplaceholder = true;
            info.InputDefaultStr = Wars_Values.stringsDic[15016];
        }
        info.okDelegate = ForgetPasswordOk;
        MessageBox.Show(info);
        return true;
    }

    /// <summary>
    /// Last successful recovery request per login name, in seconds since startup; used by
    /// ForgetPasswordOk for a 60-second throttle.
    /// </summary>
    Dictionary<String, Single> m_ForgetPasswordRequestTimes = new Dictionary<String, Single>();

    /// <summary>
    /// Throttles and then starts a recovery request. Example: a request for "abc" succeeds at 100
    /// s; a retry at 130 s gives 30 &lt;= 60, so message 5741 is shown; a retry at 170 s gives 70
    /// &gt; 60, so the entry is dropped and the request goes out.
    /// </summary>
    private bool ForgetPasswordOk()
    {
        if (m_ForgetPasswordRequestTimes.ContainsKey(MessageBox.ins.m_InputField.text))
        {
            if ((UnityEngine.Time.realtimeSinceStartup - m_ForgetPasswordRequestTimes[MessageBox.ins.m_InputField.text]) <= 60f)
            {
                MessageBox.Show(new MessageBoxInfo { isShowCancel = false, isShowOk = true, isShowContent = true, contentStr = Wars_Values.stringsDic[5741] });
                return true;
            }
            else
            {
                m_ForgetPasswordRequestTimes.Remove(MessageBox.ins.m_InputField.text);
            }
        }
        // StartCoroutine runs WebForgetPassword up to its first yield at once, so the form reads
        // the dialog's input text during this call.
        Singleton<CommonFunc>.Instance.ShowSendMsgBox(MessageBoxType.RequestDetailWaiting);
        MessageBox.GotoNext();
        StartCoroutine(WebForgetPassword());
        return false;
    }

    /// <summary>
    /// Posts the login name and language to the recovery endpoint and reports the result. Unlike
    /// the login and registration coroutines, it waits for the response with no time limit.
    /// </summary>
    IEnumerator WebForgetPassword()
    {
        //发送账户
        String webNflMailUrl = GameSetting.ins.LoginWebUrl + "/account/applyFindPwd";
        WWWForm mailForm = new WWWForm();
        mailForm.AddField("gameId", MGameId);
        mailForm.AddField("LoginName", MessageBox.ins.m_InputField.text);
        mailForm.AddField("locale", (int)Singleton<CommonFunc>.Instance.GetUsedLanguage());

        using (WWW webMailWWW = new WWW(webNflMailUrl, mailForm))
        {
            while (!webMailWWW.isDone)
            {
                yield return null;
            }
            if (webMailWWW.isDone)
            {
                MessageBoxInfo info = new MessageBoxInfo();
                if (webMailWWW.error != null)
                {
                    MessageBox.GotoNext();
                    WebDisconnectTips(webMailWWW.error);
                }
                else
                {
                    // A null result means ParseWebAnswer has already shown its own message, so
                    // only the waiting box is closed.
                    JsonData returnData = ParseWebAnswer(webMailWWW.text);
                    if (returnData == null)
                    {
                        MessageBox.GotoNext();
                        yield break;
                    }
                    // -20000 matches no case below, so if "ret" is missing, only the waiting box
                    // closes and no result message appears.
                    int retValue = -20000;
                    if (!GetJsonInt(ref retValue, returnData, "ret"))
                    {
                        Debug.LogError("返回的jason有问题");
                    }
                    //关闭网络状态提示
                    MessageBox.GotoNext();
                    switch (retValue)
                    {
                        case 0:
                            info.isShowCancel = false;
                            info.isShowOk = true;
                            info.isShowContent = true;
                            // On success, the email address returned by the service is put into
                            // the message template.
                            info.contentStr = string.Format(Wars_Values.stringsDic[15018], returnData["email"]);
                            MessageBox.Show(info);
                            // Recorded only on success, so failed requests are never throttled.
                            m_ForgetPasswordRequestTimes.Add(MessageBox.ins.m_InputField.text, UnityEngine.Time.realtimeSinceStartup);
                            break;
                        case -1: //用户名错误。
                        case -2: //邮箱错误
                            info.isShowCancel = false;
                            info.isShowOk = true;
                            info.isShowContent = true;
                            info.contentStr = Wars_Values.stringsDic[15020];
                            info.okDelegate = OnMessageForgetPassword;
                            MessageBox.Show(info);
                            break;
                        case -3: //没有绑定邮件
                            info.isShowCancel = false;
                            info.isShowOk = true;
                            info.isShowContent = true;
                            info.contentStr = Wars_Values.stringsDic[15019];
                            info.okDelegate = OnMessageForgetPassword;
                            MessageBox.Show(info);
                            break;
                        case -4: //系统邮件故障，请与GM联系。
                            info.isShowCancel = false;
                            info.isShowOk = true;
                            info.isShowContent = true;
                            info.contentStr = "申请失败";
                            info.okDelegate = OnMessageForgetPassword;
                            MessageBox.Show(info);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks that the account is not empty and the password has at least 6 characters before
    /// starting the web login. The Enter key also calls this through DelayGoToServer with a null
    /// object, which is ignored.
    /// </summary>
    private void OnClickEnterGame(GameObject obj)
    {
        // Marks the button path, so a successful web login shows the server list and saves the
        // credentials.
        m_IsEnterGame = true;
        if (m_AccountInput.text.Equals(string.Empty))
        {
            MessageBoxInfo info = new MessageBoxInfo { contentStrId = 5 };
            MessageBox.Show(info);
            return;
        }
        else if (m_PasswordInput.text.Length < 6)
        {
            MessageBoxInfo info = new MessageBoxInfo { contentStrId = 4 };
            MessageBox.Show(info);
            return;
        }

        // The web login gives up after MConnectWebMaxTime seconds of real time (60 unless changed
        // in the scene).
        StartCoroutine(WebLoginNormal(MConnectWebMaxTime));
    }

    /// <summary>
    /// Clears the three registration fields and swaps the login part for the registration part.
    /// </summary>
    private void OnClickRegisterNew(GameObject obj)
    {
        UIMask.ins.SetEnable(true);
        m_NewAccount.text = string.Empty;
        m_NewPassword.text = string.Empty;
        m_NewPassword2.text = string.Empty;
        m_LoginPart.SetActive(false);
        m_RegisterNewRoot.SetActive(true);
    }

    /// <summary>
    /// Persists the new toggle state. LoadSavedAccountAndPw then fills the fields only if both are
    /// empty, so typed text is kept.
    /// </summary>
    private void OnClickRememberAccount(bool isOn)
    {
        PlayerPrefs.SetInt("IsSaveNFLCount", m_RememberAccount.isOn ? 1 : 0);
        PlayerPrefs.Save();
        LoadSavedAccountAndPw(false);
    }

    public void OnClickForgetCodeBtn(GameObject obj)
    {
        DebugHandler.Log("OnClickForgetCodeBtn");
    }

    /// <summary>
    /// Logs the account text but only the password's length.
    /// </summary>
    private void OnInputChanged(int which)
    {
        DebugHandler.Log("LoginPanel.OnInputChanged.AccountInput.Text: \"" + m_AccountInput.text + "\"");
        DebugHandler.Log("LoginPanel.OnInputChanged.PasswordInput.Length: " + m_PasswordInput.text.Length);
    }

    #endregion 登录界面

    #region 注册界面

    /// <summary>
    /// Bounds are inclusive: with the defaults, the account must be 5 to 50 characters and the
    /// password 6 to 16, so a 4-letter account or a 17-character password gets the combined range
    /// message. The two password entries must also match before the request is sent.
    /// </summary>
    private void OnClickRegImmediately(GameObject obj)
    {
        if (m_NewAccount.text.Length < m_AccountMinCount
            || m_NewAccount.text.Length > m_AccountMaxCount
            || m_NewPassword.text.Length < m_CodeMinCount
            || m_NewPassword.text.Length > m_CodeMaxCount)
        {
            MessageBox.Show(new MessageBoxInfo
            {
                contentStr = Wars_Values.stringsDic[47] + m_AccountMinCount.ToString() + "-" + m_AccountMaxCount.ToString() +
                Wars_Values.stringsDic[48] + m_CodeMinCount.ToString() + "-" + m_CodeMaxCount.ToString() + Wars_Values.stringsDic[49]
            });
            return;
        }
        if (!m_NewPassword.text.Equals(m_NewPassword2.text))
        {
            MessageBoxInfo info = new MessageBoxInfo { contentStrId = 6 };
            MessageBox.Show(info);
            return;
        }

        // Manual registration uses the shorter MWebRegAccountMaxTime timeout (5 seconds by
        // default).
        StartCoroutine(WebRegNormal(MWebRegAccountMaxTime));
    }

    /// <summary>
    /// 解析Web返回的账号登录信息
    /// </summary>
    /// <param name="isFromReg"></param>
    /// <param name="returnData"></param>
    /// <returns>解析成功返回true</returns>
    private bool GetWebLoginInfoFromJsonData(bool isFromReg, JsonData returnData)
    {
        if (m_WebLoginInfo == null)
        {
            m_WebLoginInfo = new WebLoginInfo();
        }
        //expireTime,key
        if (!GetJsonInt(ref m_WebLoginInfo.expireTime, returnData, "expireTime"))
        {
            return false;
        }
        if (!GetJsonString(ref m_WebLoginInfo.key, returnData, "key"))
        {
            return false;
        }
        //playerInfo
        if (m_WebLoginInfo.playerInfo == null)
        {
            m_WebLoginInfo.playerInfo = new WebLoginInfo.WebPlayerInfo();
        }
        //PlayerID
        if (!GetJsonString(ref m_WebLoginInfo.playerInfo.PlayerID, returnData, "playerInfo", "PlayerID"))
        {
            return false;
        }
        // The player ID goes into p_data before the remaining fields are checked, so a later
        // failure still leaves this ID set.
        Wars_Values.p_data.id = Convert.ToInt32(m_WebLoginInfo.playerInfo.PlayerID);
        DebugHandler.Log("ID:" + Wars_Values.p_data.id);
        //UserID
        if (!GetJsonString(ref m_WebLoginInfo.playerInfo.UserID, returnData, "playerInfo", "UserID"))
        {
            return false;
        }
        //Identity
        if (!GetJsonString(ref m_WebLoginInfo.playerInfo.Identity, returnData, "playerInfo", "Identity"))
        {
            return false;
        }
        //ret
        if (!GetJsonInt(ref m_WebLoginInfo.ret, returnData, "ret"))
        {
            return false;
        }
        //userInfo
        if (m_WebLoginInfo.userInfo == null)
        {
            m_WebLoginInfo.userInfo = new WebLoginInfo.WebUserInfo();
        }
        //Amount
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.Amount, returnData, "userInfo", "Amount"))
        {
            return false;
        }
        //CreateTime
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.CreateTime, returnData, "userInfo", "CreateTime"))
        {
            return false;
        }
        //Email
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.Email, returnData, "userInfo", "Email"))
        {
            return false;
        }
        //EmailStatus
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.EmailStatus, returnData, "userInfo", "EmailStatus"))
        {
            return false;
        }
        //GameID
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.GameID, returnData, "userInfo", "GameID"))
        {
            return false;
        }
        //GameName
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.GameName, returnData, "userInfo", "GameName"))
        {
            return false;
        }
        //Gender
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.Gender, returnData, "userInfo", "Gender"))
        {
            return false;
        }
        //IDCard
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.IDCard, returnData, "userInfo", "IDCard"))
        {
            return false;
        }
        //LastLoginIp
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.LastLoginIp, returnData, "userInfo", "LastLoginIp"))
        {
            return false;
        }
        //LastLoginTime
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.LastLoginTime, returnData, "userInfo", "LastLoginTime"))
        {
            return false;
        }
        //LoginName
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.LoginName, returnData, "userInfo", "LoginName"))
        {
            return false;
        }
        //Mobile
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.Mobile, returnData, "userInfo", "Mobile"))
        {
            return false;
        }
        //NickName
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.NickName, returnData, "userInfo", "NickName"))
        {
            return false;
        }
        //Password
        if (isFromReg)
        {
            if (!GetJsonString(ref m_WebLoginInfo.userInfo.Password, returnData, "userInfo", "Password"))
            {
                return false;
            }
        }
        //PlatID
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.PlatID, returnData, "userInfo", "PlatID"))
        {
            return false;
        }
        //PlatType
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.PlatType, returnData, "userInfo", "PlatType"))
        {
            return false;
        }
        //QQ
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.QQ, returnData, "userInfo", "QQ"))
        {
            return false;
        }
        //Status
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.Status, returnData, "userInfo", "Status"))
        {
            return false;
        }
        //TrueName
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.TrueName, returnData, "userInfo", "TrueName"))
        {
            return false;
        }
        //UserID
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.UserID, returnData, "userInfo", "UserID"))
        {
            return false;
        }
        if (isFromReg)
        {
            if (!GetJsonString(ref m_WebLoginInfo.userInfo.mPwd, returnData, "userInfo", "mPwd"))
            {
                return false;
            }
        }
        else
        {
            // Same digest that WebLoginNormal sent as "pwd": MD5 of the password's MD5 with
            // _secretKey appended.
            string encryptPassword = GamePlayUtility.MD5Encrypt(GamePlayUtility.MD5Encrypt(m_PasswordInput.text) + _secretKey);
            m_WebLoginInfo.userInfo.mPwd = encryptPassword;
        }

        #region 保存账号密码

        // Saves credentials only on the login-button path; registration callers save their own,
        // and quick login keeps the stored ones.
        if (!isFromReg && m_IsEnterGame)
        {
            Singleton<NFLDataMgr>.Instance.SetString("NFLAcount", m_WebLoginInfo.userInfo.LoginName);
            Singleton<NFLDataMgr>.Instance.SetString("NFLPassword", m_PasswordInput.text);
            SetIsSavedNFLDataToOutFile();
            m_CurrentAccountText.text = m_WebLoginInfo.userInfo.LoginName;

        }

        #endregion 保存账号密码

        // The client channel, IMEI, sex, versions and language are added to the copy held in
        // NetManager.loginInfo.
        NetManager.loginInfo = Singleton<CommonFunc>.Instance.DeepClone<WebLoginInfo>(m_WebLoginInfo);
        NetManager.loginInfo.channel = Wars_Values.p_data.channelName;
        NetManager.loginInfo.imei = Wars_Values.p_data.imei;
        NetManager.loginInfo.sex = sex;
        NetManager.loginInfo.version = GameSetting.ins.version;
        NetManager.loginInfo.resourceVer = Wars_Values.resourceVer;
        NetManager.loginInfo.apkVersion = Wars_Values.p_data.apkVersionName;
        NetManager.loginInfo.localLanguage = (int)Singleton<CommonFunc>.Instance.GetUsedLanguage();

        // Analytics records a registration or a web login to match the caller.
        if (isFromReg)
        {
            GameAnalysticsHandler._ins.SetEventGameProgress(GameAnalysticsHandler.GameProgressEnum.NFLRegAccountSuccess);
        }
        else
        {
            GameAnalysticsHandler._ins.SetEventGameProgress(GameAnalysticsHandler.GameProgressEnum.NFLLoginWebServer);
        }
        return true;
    }

    /// <summary>
    /// 收到第三方账号登录Web返回信息
    /// </summary>
    /// <param name="returnData"></param>
    /// <returns></returns>
    private bool GetThirdPartyWebLoginInfoFromJsonData(JsonData returnData)
    {
        //获取regStatus
        int regStatus = 0;
        if (!GetJsonInt(ref regStatus, returnData, "regStatus"))
        {
            return false;
        }
        // Any positive regStatus, such as 1, counts as a new registration and adds the Password
        // and mPwd reads; 0 or a negative value makes mPwd computed from m_PasswordInput, as in
        // the local parser.
        bool isFromReg = regStatus > 0;
        if (m_WebLoginInfo == null)
        {
            m_WebLoginInfo = new WebLoginInfo();
        }
        //expireTime,key
        if (!GetJsonInt(ref m_WebLoginInfo.expireTime, returnData, "expireTime"))
        {
            return false;
        }
        if (!GetJsonString(ref m_WebLoginInfo.key, returnData, "key"))
        {
            return false;
        }
        //playerInfo
        if (m_WebLoginInfo.playerInfo == null)
        {
            m_WebLoginInfo.playerInfo = new WebLoginInfo.WebPlayerInfo();
        }
        //PlayerID
        if (!GetJsonString(ref m_WebLoginInfo.playerInfo.PlayerID, returnData, "playerInfo", "PlayerID"))
        {
            return false;
        }
        Wars_Values.p_data.id = Convert.ToInt32(m_WebLoginInfo.playerInfo.PlayerID);
        DebugHandler.Log("ID:" + Wars_Values.p_data.id);
        //UserID
        if (!GetJsonString(ref m_WebLoginInfo.playerInfo.UserID, returnData, "playerInfo", "UserID"))
        {
            return false;
        }
        //Identity
        if (!GetJsonString(ref m_WebLoginInfo.playerInfo.Identity, returnData, "playerInfo", "Identity"))
        {
            return false;
        }
        //ret
        if (!GetJsonInt(ref m_WebLoginInfo.ret, returnData, "ret"))
        {
            return false;
        }
        //userInfo
        if (m_WebLoginInfo.userInfo == null)
        {
            m_WebLoginInfo.userInfo = new WebLoginInfo.WebUserInfo();
        }
        //Amount
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.Amount, returnData, "userInfo", "Amount"))
        {
            return false;
        }
        //CreateTime
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.CreateTime, returnData, "userInfo", "CreateTime"))
        {
            return false;
        }
        //Email
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.Email, returnData, "userInfo", "Email"))
        {
            return false;
        }
        //GameID
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.GameID, returnData, "userInfo", "GameID"))
        {
            return false;
        }
        //GameName
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.GameName, returnData, "userInfo", "GameName"))
        {
            return false;
        }
        //Gender
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.Gender, returnData, "userInfo", "Gender"))
        {
            return false;
        }
        //IDCard
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.IDCard, returnData, "userInfo", "IDCard"))
        {
            return false;
        }
        //LastLoginIp
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.LastLoginIp, returnData, "userInfo", "LastLoginIp"))
        {
            return false;
        }
        //LastLoginTime
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.LastLoginTime, returnData, "userInfo", "LastLoginTime"))
        {
            return false;
        }
        //LoginName
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.LoginName, returnData, "userInfo", "LoginName"))
        {
            return false;
        }
        //Mobile
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.Mobile, returnData, "userInfo", "Mobile"))
        {
            return false;
        }
        //NickName
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.NickName, returnData, "userInfo", "NickName"))
        {
            return false;
        }
        //Password
        if (isFromReg)
        {
            if (!GetJsonString(ref m_WebLoginInfo.userInfo.Password, returnData, "userInfo", "Password"))
            {
                return false;
            }
        }
        //PlatID
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.PlatID, returnData, "userInfo", "PlatID"))
        {
            return false;
        }
        //PlatType
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.PlatType, returnData, "userInfo", "PlatType"))
        {
            return false;
        }
        //QQ
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.QQ, returnData, "userInfo", "QQ"))
        {
            return false;
        }
        //Status
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.Status, returnData, "userInfo", "Status"))
        {
            return false;
        }
        //TrueName
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.TrueName, returnData, "userInfo", "TrueName"))
        {
            return false;
        }
        //UserID
        if (!GetJsonString(ref m_WebLoginInfo.userInfo.UserID, returnData, "userInfo", "UserID"))
        {
            return false;
        }
        if (isFromReg)
        {
            if (!GetJsonString(ref m_WebLoginInfo.userInfo.mPwd, returnData, "userInfo", "mPwd"))
            {
                return false;
            }
        }
        else
        {
            string encryptPassword = GamePlayUtility.MD5Encrypt(GamePlayUtility.MD5Encrypt(m_PasswordInput.text) + _secretKey);
            m_WebLoginInfo.userInfo.mPwd = encryptPassword;
        }
        NetManager.loginInfo = Singleton<CommonFunc>.Instance.DeepClone<WebLoginInfo>(m_WebLoginInfo);
        NetManager.loginInfo.channel = Wars_Values.p_data.channelName;
        NetManager.loginInfo.imei = Wars_Values.p_data.imei;
        NetManager.loginInfo.sex = sex;
        NetManager.loginInfo.version = GameSetting.ins.version;
        NetManager.loginInfo.resourceVer = Wars_Values.resourceVer;
        NetManager.loginInfo.apkVersion = Wars_Values.p_data.apkVersionName;
        NetManager.loginInfo.localLanguage = (int)Singleton<CommonFunc>.Instance.GetUsedLanguage();
        GameAnalysticsHandler._ins.SetEventGameProgress(GameAnalysticsHandler.GameProgressEnum.NFLLoginWebServer);
        return true;
    }

    /// <summary>
    /// Hides registration and shows the login part again.
    /// </summary>
    private void OnClickCancleReg(GameObject obj)
    {
        UIMask.ins.SetEnable(true);
        m_RegisterNewRoot.SetActive(false);
        m_LoginPart.SetActive(true);
    }

    #endregion 注册界面

    #region 选服界面

    /// <summary>
    /// The effective state is ManualStatus when it is 0 or more, otherwise RealStatus. Example:
    /// ManualStatus "-1" and RealStatus "2" give "2", which picks the Yellow colour and the sprite
    /// child "2". Int32.Parse throws if ManualStatus is not numeric.
    /// </summary>
    private void ShowCurServer(ServerInfo serverInfo)
    {
        string serverState = Int32.Parse(serverInfo.ManualStatus) < 0 ? serverInfo.RealStatus : serverInfo.ManualStatus;
        m_CurSelectName.text = "<color=#" + GetServerNameColor(serverState) + ">" + serverInfo.ServerName + "</color>";
        //服务器状态图标
        m_CurSelectState.GetComponent<Image>().sprite = GetServerStateSprite(serverState);
        m_CurSelectName.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Transform.Find returns null for a state with no matching child, so an unknown state throws
    /// here; ShowServers wraps its call in try/catch.
    /// </summary>
    private Sprite GetServerStateSprite(string state)
    {
        return m_ServerStateTrans.Find(state).GetComponent<Image>().sprite;
    }

    /// <summary>
    /// Maps the status strings "0" to "3" to the colour fields. Any other value returns an empty
    /// string, giving an empty colour tag.
    /// </summary>
    private string GetServerNameColor(string state)
    {
        string result = string.Empty;
        switch (state)
        {
            case "0":
                //维护中
                result = Gray;
                break;

            case "1":
                //流畅
                result = Green;
                break;

            case "2":
                //火爆
                result = Yellow;
                break;

            case "3":
                //拥挤
                result = Red;
                break;
        }
        return result;
    }

    private void OnClickSelectServerReturnBtn(GameObject obj)
    {
        m_LoginPart.SetActive(true);
        m_SelectServerObj.SetActive(false);
    }

    private void OnClickGotoGameBtn(GameObject obj)
    {
        GotoGameFunc();
    }

    /// <summary>
    /// Connects to the selected server. Both statuses must parse, or it only logs and returns. An
    /// effective state of 0 shows message 80; for example ManualStatus "0" blocks even if
    /// RealStatus is "1", and ManualStatus "-1" with RealStatus "0" blocks too.
    /// </summary>
    private void GotoGameFunc()
    {
        if (m_CurServer != null)
        {
            int curServerRealStateInt = -1000;
            int curServerManualStateInt = -1000;
            try
            {
                curServerManualStateInt = Int32.Parse(m_CurServer.ManualStatus);
                curServerRealStateInt = Int32.Parse(m_CurServer.RealStatus);
            }
            catch
            {
                DebugHandler.LogError("服务器状态解析成int出错,ManualStatus:" + m_CurServer.ManualStatus + ",RealStatus:" + m_CurServer.RealStatus);
                return;
            }
            // A negative manual status defers to the real status, the same rule as in
            // ShowCurServer and ShowServers.
            int curServerState = curServerManualStateInt < 0 ? curServerRealStateInt : curServerManualStateInt;
            if (curServerState == 0)
            {
                MessageBox.Show(new MessageBoxInfo { contentStr = Wars_Values.stringsDic[80] });
                return;
            }
            // Closes any existing socket before connecting, so only one connection is open when
            // _receiveConnected sends the login request.
            NetManager.ShutDownSocket();
            // The port is parsed outside the try block, so a non-numeric port throws here.
            int port = Int32.Parse(m_CurServer.Port);
            NetManager.ConnectAsync(m_CurServer.Host, port, _receiveConnected, 0);
            Wars_Values.p_data.ServerId = m_CurServer.ServerID;
            Wars_Values.p_data.ServerName = m_CurServer.ServerName;
            // Login-type box that stays open until a connect error or disconnect handler dismisses
            // it.
            MessageBox.Show(new MessageBoxInfo
            {
                type = MessageBoxType.Login,
                contentStrId = 10,
                isShowOk = false
            });
        }
        else if (!m_IsGetServersError)
        {
            MessageBoxInfo info = new MessageBoxInfo { contentStrId = 9 };
            MessageBox.Show(info);
        }
    }

    /// <summary>
    /// Writes the three keys that InitLocalSetting needs to restore the server on the next start.
    /// </summary>
    private void SaveLocalServer()
    {
        PlayerPrefs.SetString("NFLServerIP", m_CurServer.Host);
        PlayerPrefs.SetString("NFLServerPort", m_CurServer.Port);
        PlayerPrefs.SetString("NFLServerShowName", m_CurServer.ServerName);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Selects the server whose ID ShowServers attached to the clicked ClickBK object. It records
    /// the list index for Tab cycling, recolours the previous and new labels, updates the summary
    /// and moves the selection background under the item.
    /// </summary>
    private void OnClickServer(GameObject obj)
    {
        string serverIdStr = UIContext.Get<string>(obj);
        DebugHandler.Log("点击了服务器" + serverIdStr);
        ServerInfo selectServerInfo = m_ServersInfoList.Find(
            delegate (ServerInfo t)
            {
                return t.ServerID.Equals(serverIdStr);
            }
            );

        if (selectServerInfo == null)
        {
            DebugHandler.LogError("错误:没找到对应ID的服务器");
            return;
        }
        // Position in m_ServersInfoList; the Tab handler moves from here to the next entry.
        m_CurServerChildIndex = m_ServersInfoList.FindIndex(
            delegate (ServerInfo t)
            {
                return t.ServerID == selectServerInfo.ServerID;
            }
            );
        m_CurServer = selectServerInfo;
        // obj is ClickBK, so two parents up is the item root named "Server" plus the ID.
        GameObject newServerObj = obj.transform.parent.parent.gameObject;
        // Comparing names means that clicking the same server again does not set its label back to
        // the normal colour.
        if (LastServerObj != null && (!newServerObj.name.Equals(LastServerObj.name)))
        {
            Text lastServerText = LastServerObj.transform.GetChild(0).Find("Name").GetComponent<Text>();
            lastServerText.text = "<color=#" + BtnText_Normal + ">" + LastServerInfo.ServerName + "</color>";
        }
        Text newServerText = newServerObj.transform.GetChild(0).Find("Name").GetComponent<Text>();
        newServerText.text = "<color=#" + BtnText_Selected + ">" + m_CurServer.ServerName + "</color>";
        ShowCurServer(m_CurServer);

        //当前服务器选择项背景
        Transform serverItemRoot = obj.transform.parent;
        m_SelectBkTrans.SetParent(serverItemRoot);
        // Fixed offset inside the item prefab, and the transform is reset so the background keeps
        // its look after reparenting.
        m_SelectBkTrans.anchoredPosition = new Vector2(0.8771f, -0.3966f);
        m_SelectBkTrans.localScale = Vector3.one;
        m_SelectBkTrans.localEulerAngles = Vector3.zero;
        m_SelectBkTrans.gameObject.SetActive(true);
        // Placed right after BK so it draws above that background but under the later siblings,
        // because UGUI draws later siblings on top.
        m_SelectBkTrans.SetSiblingIndex(serverItemRoot.Find("BK").GetSiblingIndex() + 1);

        LastServerObj = newServerObj;
        LastServerInfo = m_CurServer;
    }

    #region SDK相关

    /// <summary>
    /// Starts SDK login; the outcome comes back through the static EventClass callbacks set in
    /// AddDelegate.
    /// </summary>
    private void OnClickSDKBtn(GameObject obj)
    {
        DebugHandler.Log("LoginPanel.OnClickSDKBtn");
        SDKHandler.ins.Login();
    }

    private void _receiveSdkLogin()
    {
        DebugHandler.Log("LoginPanel._receiveSdkLogin");
        StartCoroutine(WebLoginSDK(MConnectWebMaxTime));
    }

    /// <summary>
    /// An SDK login error or cancel calls SDKHandler.ins.Login again rather than returning to the
    /// login part.
    /// </summary>
    private void _receiveSdkLoginError()
    {
        DebugHandler.Log("LoginPanel._receiveSdkLoginError");
        SDKHandler.ins.Login();
    }

    private void _receiveSdkLoginCancel()
    {
        DebugHandler.Log("LoginPanel._receiveSdkLoginCancel");
        SDKHandler.ins.Login();
    }

    /// <summary>
    /// A successful account switch goes through the same web SDK login as a first login.
    /// </summary>
    private void _receiveSdkSwitchCount()
    {
        DebugHandler.Log("LoginPanel._receiveSdkSwitchCount");
        StartCoroutine(WebLoginSDK(MConnectWebMaxTime));
    }

    private void _receiveSdkSwitchCountError()
    {
        DebugHandler.Log("LoginPanel._receiveSdkSwitchCountError");
        SDKHandler.ins.SwitchAccount();
    }

    private void _receiveSdkSwitchCountCancel()
    {
        DebugHandler.Log("LoginPanel._receiveSdkSwitchCountCancel");
        SDKHandler.ins.SwitchAccount();
    }

    #endregion SDK相关

    #endregion 选服界面

    #endregion UI事件

    #region 逻辑功能

    /// <summary>
    /// 获取Json的Int类型值
    /// </summary>
    /// <param name="result"></param>
    /// <param name="data"></param>
    /// <param name="itemNames"></param>
    /// <returns>value</returns>
    private bool GetJsonInt(ref int result, JsonData data, params string[] itemNames)
    {
        JsonData targetData = data;
        for (int i = 0; i < itemNames.Length; i++)
        {
            if (targetData.HasKey(itemNames[i]))
            {
                targetData = targetData[itemNames[i]];
            }
            else
            {
                DebugHandler.LogError("错误:Web端返回数据解析" + itemNames[i] + "项出错!");
                string tipStr = Wars_Values.stringsDic[54];
                Singleton<CommonFunc>.Instance.ShowMsgBox(tipStr);
                return false;
            }
        }
        // The explicit LitJson cast requires the value to be an int.
        result = (int)targetData;
        DebugHandler.Log(itemNames[itemNames.Length - 1] + ":" + result);
        //特殊处理,这里获取的数据就是非法的
        if (itemNames.Length == 1 && itemNames[0].Equals("ret") && result == -1000)
        {
            string tipStr = Wars_Values.stringsDic[55];
            Singleton<CommonFunc>.Instance.ShowMsgBox(tipStr);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 获取Json的String类型值
    /// </summary>
    /// <param name="result"></param>
    /// <param name="data"></param>
    /// <param name="itemNames"></param>
    /// <returns>when parse error, return false and show tipsStr</returns>
    private bool GetJsonString(ref string result, JsonData data, params string[] itemNames)
    {
        JsonData targetData = data;
        for (int i = 0; i < itemNames.Length; i++)
        {
            if (targetData.HasKey(itemNames[i]))
            {
                targetData = targetData[itemNames[i]];
            }
            else
            {
                DebugHandler.LogError("错误:Web端返回数据解析" + itemNames[i] + "项出错!");
                Singleton<CommonFunc>.Instance.ShowMsgBox(Wars_Values.stringsDic[57]);
                return false;
            }
        }
        result = (string)targetData;
        string itemName = itemNames[itemNames.Length - 1];
        bool isSecretItem = itemName == "key" || itemName == "Password" || itemName == "mPwd";
        DebugHandler.Log(itemName + ":" + (isSecretItem ? "***" : result));
        return true;
    }

    #region 和Web交互

    /// <summary>
    /// 常规账号注册
    /// </summary>
    /// <param name="waitTime">等待时间</param>
    private IEnumerator WebRegNormal(float waitTime)
    {
        //显示等待动画
        UIMask.ins.SetEnable(true);
        DebugHandler.Log("正在向Web发送注册账号请求");
        Singleton<CommonFunc>.Instance.ShowSendMsgBox(MessageBoxType.ConnectWeb);
        bool isPassTime = false;

        Single endTime, beginTime;
        // Real time since startup, so the timeout still runs if the game's time scale is changed.
        endTime = beginTime = Time.realtimeSinceStartup;
        // Only the double MD5 digest is sent as "pwd"; isEncrypt 1 is sent with it.
        string encryptPassword = GamePlayUtility.MD5Encrypt(GamePlayUtility.MD5Encrypt(m_NewPassword.text) + _secretKey);
        WWWForm regForm = new WWWForm();
        regForm.AddField("username", m_NewAccount.text);
        regForm.AddField("pwd", encryptPassword);
        regForm.AddField("gameId", MGameId);
        regForm.AddField("imei", Wars_Values.p_data.imei);
        regForm.AddField("version", GameSetting.ins.version);
        regForm.AddField("resourceVer", Wars_Values.resourceVer);
        regForm.AddField("apkVersion", Wars_Values.p_data.apkVersionName);
        regForm.AddField("channel", Wars_Values.p_data.channelName);
        regForm.AddField("isEncrypt", 1);

        String webNflRegUrl = GameSetting.ins.LoginWebUrl + "/account/mobileReg";
        using (WWW webRegWWW = new WWW(webNflRegUrl, regForm))
        {
            while (!webRegWWW.isDone)
            {
                yield return null;
                endTime = Time.realtimeSinceStartup;
                if (endTime - beginTime > waitTime)
                {
                    isPassTime = true;
                    break;
                }
            }
            // WebConnectPassTimeTips already closes the ConnectWeb box, so only the other outcomes
            // close it at the end of this branch.
            if (isPassTime)
            {
                WebConnectPassTimeTips();
            }
            else
            {
                if (webRegWWW.isDone)
                {
                    if (webRegWWW.error != null)
                    {
                        WebDisconnectTips(webRegWWW.error);
                    }
                    else
                    {
                        UIMask.ins.SetEnable(false);
                        string strRegInfo = webRegWWW.text;
                        WebRegNormalResult(strRegInfo);
                    }
                }
                //关闭连接Web等待的提示
                MessageBox.GotoNext(MessageBoxType.ConnectWeb);
            }
        }
    }

    #region 常规账号Web返回信息解析

    /// <summary>
    /// 登录服务的返回按JSON解析;读不出时提示无法读取,返回null
    /// </summary>
    private static JsonData ParseWebAnswer(string answer)
    {
        try
        {
            return JsonMapper.ToObject(answer);
        }
        catch
        {
            Singleton<CommonFunc>.Instance.ShowMsgBox(Wars_Values.stringsDic[58]);
            return null;
        }
    }

    /// <summary>
    /// 解析收到注册新账号的Web返回信息
    /// </summary>
    /// <param name="returnInfo"></param>
    private void WebRegNormalResult(string returnInfo)
    {
        JsonData returnData = ParseWebAnswer(returnInfo);
        if (returnData == null)
        {
            return;
        }
        int retValue = -20000;
        if (!GetJsonInt(ref retValue, returnData, "ret"))
        {
            return;
        }
        if (retValue >= 0)
        {
            DebugHandler.Log("Web普通注册成功");
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(83);
            // With isFromReg true the parser saves no credentials, so they are saved just below.
            if (!GetWebLoginInfoFromJsonData(true, returnData))//保存数据并获取登录账户名称
            {
                return;
            }
            Singleton<NFLDataMgr>.Instance.SetString("NFLAcount", m_WebLoginInfo.userInfo.LoginName);
            Singleton<NFLDataMgr>.Instance.SetString("NFLPassword", m_NewPassword.text);
            SetIsSavedNFLDataToOutFile();
            PlayerPrefs.SetInt("IsSaveNFLCount", 1);
            PlayerPrefs.Save();
            m_AccountInput.text = m_WebLoginInfo.userInfo.LoginName;
            DebugHandler.Log("用户名" + m_WebLoginInfo.userInfo.LoginName);
            m_PasswordInput.text = m_NewPassword.text;
            // Setting isOn fires onValueChanged only if the value changes; OnClickRememberAccount
            // then writes 1 again, and LoadSavedAccountAndPw does nothing because both fields are
            // filled.
            m_RememberAccount.isOn = true;
            m_RegisterNewRoot.SetActive(false);
            m_SelectServerObj.SetActive(true);
            StartCoroutine(GetRecommendServerAndShow());
        }
        else
        {
            WebRegException(retValue);
        }
    }

    /// <summary>
    /// 常规账号注册异常处理
    /// </summary>
    /// <param name="retValue"></param>
    private void WebRegException(int retValue)
    {
        string tipStr = string.Empty;
        switch (retValue)
        {
            case -1:
                tipStr = Wars_Values.stringsDic[50];
                break;

            case -2:
                tipStr = Wars_Values.stringsDic[51];
                break;

            case -3:
                tipStr = Wars_Values.stringsDic[52];
                break;

            case -4:
                tipStr = Wars_Values.stringsDic[53];
                break;

            case -1000:
                tipStr = Wars_Values.stringsDic[74];
                break;

            case -1001:
                tipStr = Wars_Values.stringsDic[75];
                break;

            case -1002:
                tipStr = Wars_Values.stringsDic[84];
                break;

            case -1003:
                tipStr = Wars_Values.stringsDic[85];
                break;
            case -1004:
                tipStr = Wars_Values.stringsDic[85];
                break;
            default:
                tipStr = Wars_Values.stringsDic[43];
                break;
        }
        if (retValue == -1001 || retValue == -1003 || retValue == -1004)
        {
            if (retValue == -1001)
            {
                GetVersionInfo();
            }
            else
            {
                if (retValue == -1004)
                {
                    NFLMain.ins.IsUpdateResVersionFromLogin = true;
                }
                NFLMain.ins.LoginWebErrorResVersionError();
            }

        }
        else
        {
            Singleton<CommonFunc>.Instance.ShowMsgBox(tipStr);
        }
        DebugHandler.LogError("错误:注册出错, ret:" + retValue);
        UIMask.ins.SetEnable(false);
    }

    #endregion 常规账号Web返回信息解析

    /// <summary>
    /// 快速账号注册
    /// </summary>
    /// <param name="waitTime">等待时间</param>
    private IEnumerator WebRegFast(float waitTime)
    {
        //显示等待动画
        UIMask.ins.SetEnable(true);
        DebugHandler.Log("正在向Web发送注册账号请求");
        Singleton<CommonFunc>.Instance.ShowSendMsgBox(MessageBoxType.ConnectWeb);
        Single endTime, beginTime;
        endTime = beginTime = Time.realtimeSinceStartup;
        bool isPassTime = false;
        bool isRegSuccess = false;
        int retValue = -20000;
        string returnInfo = string.Empty;
        do
        {
            // A new name and password are drawn for each attempt, so a retry after -1 does not
            // repeat the rejected name.
            m_RandomName = GetRandomName();
            m_RandomCode = GetRandomCode();
            string encryptPassword = GamePlayUtility.MD5Encrypt(GamePlayUtility.MD5Encrypt(m_RandomCode) + _secretKey);
            WWWForm regForm = new WWWForm();
            regForm.AddField("username", m_RandomName);
            regForm.AddField("pwd", encryptPassword);
            regForm.AddField("gameId", MGameId);
            regForm.AddField("imei", Wars_Values.p_data.imei);
            regForm.AddField("version", GameSetting.ins.version);
            regForm.AddField("resourceVer", Wars_Values.resourceVer);
            regForm.AddField("apkVersion", Wars_Values.p_data.apkVersionName);
            regForm.AddField("channel", Wars_Values.p_data.channelName);
            regForm.AddField("isEncrypt", 1);

            String webNflRegUrl = GameSetting.ins.LoginWebUrl + "/account/mobileReg";
            using (WWW webRegWWW = new WWW(webNflRegUrl, regForm))
            {
                while (!webRegWWW.isDone)
                {
                    yield return null;
                    endTime = Time.realtimeSinceStartup;
                    if (endTime - beginTime > waitTime)
                    {
                        isPassTime = true;
                        break;
                    }
                }
                if (isPassTime)
                {
                    WebConnectPassTimeTips();
                }
                else if (webRegWWW.isDone)
                {
                    // A network error leaves retValue unchanged, so the loop condition retries
                    // after one frame.
                    if (webRegWWW.error != null)
                    {
                        DebugHandler.Log("快速注册失败,正尝试重新注册");
                        yield return null;
                    }
                    else
                    {
                        returnInfo = webRegWWW.text;
                        DebugHandler.Log(returnInfo);
                        JsonData returnData = ParseWebAnswer(returnInfo);
                        if (returnData == null)
                        {
                            // This break leaves the do-while loop itself, so a bad JSON answer or
                            // a missing ret ends all retries.
                            break;
                        }
                        if (!GetJsonInt(ref retValue, returnData, "ret"))
                        {
                            break;
                        }
                        // A negative ret goes to WebRegException, which shows its message; if the
                        // value is -1 the loop then tries again with a new random name.
                        if (retValue >= 0)
                        {
                            yield return null;
                            if (GetWebLoginInfoFromJsonData(true, returnData))//获取成功
                            {
                                isRegSuccess = true;
                                Singleton<NFLDataMgr>.Instance.SetString("NFLAcount", m_WebLoginInfo.userInfo.LoginName);
                                Singleton<NFLDataMgr>.Instance.SetString("NFLPassword", m_RandomCode);
                                SetIsSavedNFLDataToOutFile();
                                PlayerPrefs.SetInt("IsSaveNFLCount", 1);
                                PlayerPrefs.Save();
                                // The random credentials fill the login fields as well as storage,
                                // so the player sees them on the login part too.
                                m_AccountInput.text = m_RandomName;
                                DebugHandler.Log("用户名" + m_RandomName);
                                m_PasswordInput.text = m_RandomCode;
                                m_RememberAccount.isOn = true;
                                m_IsNewRegAccount = true;
                                MessageBoxInfo info = new MessageBoxInfo();
                                string newAccountStr = Wars_Values.stringsDic[44] + "\\n";
                                newAccountStr = newAccountStr + Wars_Values.stringsDic[45] + m_RandomName + "\\n";
                                newAccountStr = newAccountStr + Wars_Values.stringsDic[46] + m_RandomCode + "\\n";
                                info.contentStr = newAccountStr;
                                // Pressing OK on the credentials box loads the server list and
                                // connects at once.
                                info.okDelegate = () => { StartCoroutine(FastRegEnterGame()); return true; };
                                MessageBox.Show(info);
                                UIMask.ins.SetEnable(false);
                            }
                        }
                        else
                        {
                            WebRegException(retValue);
                        }
                    }
                }
            }
        }
        while ((!isRegSuccess) && (!isPassTime) && (retValue == -20000 || retValue == -1));
        // Runs on every exit from the loop, success, failure or timeout, so the wait box and the
        // mask never stay up.
        MessageBox.GotoNext(MessageBoxType.ConnectWeb);
        UIMask.ins.SetEnable(false);
    }

    /// <summary>
    /// Waits for the server list coroutine to finish as a nested coroutine, then connects to
    /// whichever server it selected without waiting for the player to pick. A null server shows
    /// message 9 unless the list fetch itself failed.
    /// </summary>
    private IEnumerator FastRegEnterGame()
    {
        yield return GetRecommendServerAndShow();
        if (m_CurServer != null)
        {
            int port = Int32.Parse(m_CurServer.Port);
            NetManager.ConnectAsync(m_CurServer.Host, port, _receiveConnected, 0);
            MessageBox.Show(new MessageBoxInfo
            {
                type = MessageBoxType.Login,
                contentStrId = 10,
                isShowOk = false
            });
        }
        else if (!m_IsGetServersError)
        {
            MessageBoxInfo info = new MessageBoxInfo { contentStrId = 9 };
            MessageBox.Show(info);
        }
    }

    /// <summary>
    /// 常规账号
    /// </summary>
    /// <param name="waitTime">等待时间</param>
    private IEnumerator WebLoginNormal(float waitTime)
    {
        Singleton<CommonFunc>.Instance.ShowSendMsgBox(MessageBoxType.ConnectWeb);
        Single endTime, beginTime;
        endTime = beginTime = Time.realtimeSinceStartup;
        bool isPassTime = false;

        string encryptPassword = GamePlayUtility.MD5Encrypt(GamePlayUtility.MD5Encrypt(m_PasswordInput.text) + _secretKey);
        WWWForm loginForm = new WWWForm();
        loginForm.AddField("username", m_AccountInput.text);
        loginForm.AddField("pwd", encryptPassword);
        loginForm.AddField("gameId", MGameId);
        loginForm.AddField("version", GameSetting.ins.version);
        loginForm.AddField("resourceVer", Wars_Values.resourceVer);
        loginForm.AddField("apkVersion", Wars_Values.p_data.apkVersionName);
        loginForm.AddField("channel", Wars_Values.p_data.channelName);
        loginForm.AddField("isEncrypt", 1);

        String webNflLoginUrl = GameSetting.ins.LoginWebUrl + "/account/nameLogin";
        using (WWW webLoginWWW = new WWW(webNflLoginUrl, loginForm))
        {
            while (!webLoginWWW.isDone)
            {
                yield return null;
                endTime = Time.realtimeSinceStartup;
                if (endTime - beginTime > waitTime)
                {
                    isPassTime = true;
                    break;
                }
            }

            if (isPassTime)
            {
                WebConnectPassTimeTips();
            }
            else
            {
                if (webLoginWWW.isDone)
                {
                    if (webLoginWWW.error != null)
                    {
                        WebDisconnectTips(webLoginWWW.error);
                    }
                    else
                    {
                        string strLoginInfo = webLoginWWW.text;
                        DebugHandler.Log("webLoginWWW.text" + webLoginWWW.text);
                        WebLoginNormalResult(strLoginInfo);
                    }
                }
                //关闭连接Web等待的提示
                MessageBox.GotoNext(MessageBoxType.ConnectWeb);
            }
        }
    }

    /// <summary>
    /// 解析常规账号登录Web返回信息
    /// </summary>
    /// <param name="loginWebInfo"></param>
    private void WebLoginNormalResult(string loginWebInfo)
    {
        JsonData returnData = ParseWebAnswer(loginWebInfo);
        if (returnData == null)
        {
            return;
        }
        int retValue = -20000;
        if (!GetJsonInt(ref retValue, returnData, "ret"))
        {
            return;
        }
        if (retValue >= 0)
        {
            if (GetWebLoginInfoFromJsonData(false, returnData))//获取成功
            {
                if (m_IsEnterGame)
                {
                    m_SelectServerObj.SetActive(true);
                    StartCoroutine(GetRecommendServerAndShow());
                    m_LoginPart.SetActive(false);
                }
                else
                {
                    StartCoroutine(FastRegEnterGame());
                }
            }
            else
            {
                DebugHandler.LogError("错误:从Web端返回的数据解析出错");
                string tipStr = Wars_Values.stringsDic[58];
                Singleton<CommonFunc>.Instance.ShowMsgBox(tipStr);
            }
        }
        else
        {
            DebugHandler.LogError("错误:Web登录出错");
            string tipStr = string.Empty;
            switch (retValue)
            {
                case -1:
                    tipStr = Wars_Values.stringsDic[42];
                    break;

                case -2:
                    tipStr = Wars_Values.stringsDic[86];
                    break;

                case -1000:
                    tipStr = Wars_Values.stringsDic[74];
                    break;

                case -1001:
                    tipStr = Wars_Values.stringsDic[75];
                    break;

                case -1002:
                    tipStr = Wars_Values.stringsDic[84];
                    break;

                case -1003:
                    tipStr = Wars_Values.stringsDic[85];
                    break;

                case -1004:
                    tipStr = Wars_Values.stringsDic[85];
                    break;

                default:
                    Debug.LogError("未知错误:" + retValue);
                    tipStr = Wars_Values.stringsDic[43];
                    break;
            }
            if (retValue == -1001 || retValue == -1003 || retValue == -1004)
            {
                if (retValue == -1001)
                {
                    GetVersionInfo();
                }
                else
                {
                    if (retValue == -1004)
                    {
                        NFLMain.ins.IsUpdateResVersionFromLogin = true;
                    }
                    NFLMain.ins.LoginWebErrorResVersionError();
                }

            }
            else
            {
                Singleton<CommonFunc>.Instance.ShowMsgBox(tipStr);
            }

        }
    }

    /// <summary>
    /// 登录游戏服务器(第三方账号接入)
    /// </summary>
    /// <param name="waitTime"></param>
    /// <returns></returns>
    private IEnumerator WebLoginSDK(float waitTime)
    {
        bool isPassTime = false;

        Single endTime, beginTime;
        endTime = beginTime = Time.realtimeSinceStartup;

        WWWForm loginForm = new WWWForm();
        loginForm.AddField("Ret", Wars_Values.playerSDKInfo.ret);
        DebugHandler.Log("Ret: " + Wars_Values.playerSDKInfo.ret);
        loginForm.AddField("userId", Wars_Values.playerSDKInfo.userId);
        DebugHandler.Log("userId: " + Wars_Values.playerSDKInfo.userId);
        loginForm.AddField("time", int.Parse(Wars_Values.playerSDKInfo.time));
        DebugHandler.Log("time: " + int.Parse(Wars_Values.playerSDKInfo.time));
        loginForm.AddField("key", Wars_Values.playerSDKInfo.key);
        loginForm.AddField("gameId", MGameId);
        DebugHandler.Log("gameId: " + MGameId);
        loginForm.AddField("username", Wars_Values.playerSDKInfo.username);
        DebugHandler.Log("username: " + Wars_Values.playerSDKInfo.username);
        loginForm.AddField("pwd", Wars_Values.playerSDKInfo.password);
        loginForm.AddField("imei", Wars_Values.p_data.imei);
        DebugHandler.Log("imei: " + Wars_Values.p_data.imei);
        loginForm.AddField("version", GameSetting.ins.version);
        DebugHandler.Log("version: " + GameSetting.ins.version);
        loginForm.AddField("apkVersion", Wars_Values.p_data.apkVersionName);
        DebugHandler.Log("apkVersion: " + Wars_Values.p_data.apkVersionName);
        loginForm.AddField("channel", Wars_Values.p_data.channelName);
        DebugHandler.Log("channel: " + Wars_Values.p_data.channelName);
        DebugHandler.Log("LoginPanel.WebLoginSDK.loginForm填充数据完毕");
        String sdkLoginUrl = GameSetting.ins.LoginWebUrl + "/account/mobileLogin";
        using (WWW webLoginWWW = new WWW(sdkLoginUrl, loginForm))
        {
            while (!webLoginWWW.isDone)
            {
                yield return null;
                endTime = Time.realtimeSinceStartup;
                if (endTime - beginTime > waitTime)
                {
                    isPassTime = true;
                    break;
                }
            }

            if (isPassTime)
            {
                WebConnectPassTimeTips();
            }
            else if (webLoginWWW.isDone)
            {
                if (webLoginWWW.error != null)
                {
                    DebugHandler.Log("登录Web失败");
                    WebDisconnectTips(webLoginWWW.error);
                }
                else
                {
                    DebugHandler.Log("登录Web成功");
                    string strLoginInfo = webLoginWWW.text;
                    WebLoginSDKResult(strLoginInfo);
                }
            }
        }
    }

    /// <summary>
    /// 通过第三方账号登录Web返回信息解析
    /// </summary>
    /// <param name="loginWebInfo"></param>
    private void WebLoginSDKResult(string loginWebInfo)
    {
        DebugHandler.Log("第三方Web登录返回Info: " + loginWebInfo);
        JsonData returnData = JsonMapper.ToObject(loginWebInfo);
        int retValue = -20000;
        if (!GetJsonInt(ref retValue, returnData, "ret"))
        {
            return;
        }
        if (retValue >= 0)
        {
            DebugHandler.Log("通过第三方账号登录Web成功");
            if (!GetThirdPartyWebLoginInfoFromJsonData(returnData))
            {
                return;
            }
        }
        else
        {
            DebugHandler.LogError("错误:Web登录出错");
            string tipStr = string.Empty;

            switch (retValue)
            {
                case -1:
                    tipStr = Wars_Values.stringsDic[62];
                    break;

                case -2:
                    tipStr = Wars_Values.stringsDic[63];
                    break;

                case -3:
                    tipStr = Wars_Values.stringsDic[76];
                    break;

                case -4:
                    tipStr = Wars_Values.stringsDic[77];
                    break;

                case -1000:
                    tipStr = Wars_Values.stringsDic[74];
                    break;

                case -1001:
                    tipStr = Wars_Values.stringsDic[75];
                    break;

                default:
                    tipStr = Wars_Values.stringsDic[43];
                    break;
            }
            Singleton<CommonFunc>.Instance.ShowMsgBox(tipStr);
            return;
        }
        // Set only after a full parse, so _receiveLogin skips saving typed credentials for SDK
        // logins.
        m_LoginType = LoginType.SDK;
        m_SelectServerObj.SetActive(true);
        StartCoroutine(GetRecommendServerAndShow());
        m_LoginPart.SetActive(false);
    }

    /// <summary>
    /// 连接Web超时的提示
    /// </summary>
    private void WebConnectPassTimeTips()
    {
        DebugHandler.LogError("错误:连接Web超时");
        string tipStr = Wars_Values.stringsDic[59];
        Singleton<CommonFunc>.Instance.ShowMsgBox(tipStr);
        MessageBox.GotoNext(MessageBoxType.ConnectWeb);
        UIMask.ins.SetEnable(false);
    }

    /// <summary>
    /// 连接Web出错的提示
    /// </summary>
    /// <param name="errorStr"></param>
    private void WebDisconnectTips(string errorStr)
    {
        DebugHandler.LogError("连接Web出错:" + errorStr);
        string tipStr = Wars_Values.stringsDic[60];
        Singleton<CommonFunc>.Instance.ShowMsgBox(tipStr);
        UIMask.ins.SetEnable(false);
    }

    #endregion 和Web交互

    #region 服务器列表操作

    #region 生成随机账号和密码

    /// <summary>
    /// 生成随机账号
    /// </summary>
    /// <returns></returns>
    private string GetRandomName()
    {
        string result = string.Empty;
        for (int i = 0; i < 4; i++)
        {
            if (UnityEngine.Random.Range(0, 10) % 2 == 0)
            {
                result += RandomOneAlphabet();
            }
            else
            {
                result += RandomOneNum();
            }
        }

        DateTime now = DateTime.Now;
        // The suffix repeats every 100000 seconds, so uniqueness also depends on the random
        // prefix; the server's -1 answer makes WebRegFast retry.
        TimeSpan ts = now - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
        result += (((Int64)ts.TotalSeconds) % 100000).ToString("D5");
        return result;
    }

    private string RandomOneAlphabet()
    {
        // Adds 0 to 25 to 'a', giving a lowercase letter from a to z.
        return Convert.ToChar(Convert.ToInt32('a') + UnityEngine.Random.Range(0, 26)).ToString();
    }

    private string RandomOneNum()
    {
        return UnityEngine.Random.Range(0, 10).ToString();
    }

    /// <summary>
    /// 生成随机密码
    /// </summary>
    /// <returns></returns>
    private string GetRandomCode()
    {
        string letter1 = Convert.ToChar(Convert.ToInt32('a') + SecureRandomRange(0, 26)).ToString();
        string letter2 = Convert.ToChar(Convert.ToInt32('a') + SecureRandomRange(0, 26)).ToString();
        string digits = SecureRandomRange(0, 1000000).ToString("D6");

        return letter1 + letter2 + digits;
    }

    /// <summary>
    /// Takes four random bytes from the cryptographic generator as an unsigned int and reduces it
    /// into [min, max), with max exclusive. Example: min 0, max 26 and a value of 100 give 100 % 26
    /// = 22. max must be greater than min, because equal values divide by zero.
    /// </summary>
    private static int SecureRandomRange(int min, int max)
    {
        byte[] bytes = new byte[4];
        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(bytes);
        }
        return min + (int)(BitConverter.ToUInt32(bytes, 0) % (uint)(max - min));
    }

    #endregion 生成随机账号和密码

    /// <summary>
    /// Loads the server list and selects one entry. It posts the game ID and version, waits with no
    /// time limit and parses ret. On failure it clears the list and the selection. On success it
    /// rebuilds the items and picks the previously used server when it is still listed, or the
    /// recommended one otherwise.
    /// </summary>
    private IEnumerator GetRecommendServerAndShow()
    {
        m_IsGetServersError = false;
        // -1 makes the Tab handler ignore the key until OnClickServer records an index.
        m_CurServerChildIndex = -1;
        UIMask.ins.SetEnable(true);
        MessageBox.Show(new MessageBoxInfo
        {
            contentStr = Wars_Values.stringsDic[61],
            type = MessageBoxType.GetServers,
            isShowOk = false
        });
        m_ServersInfoList.Clear();
        string getServersStr = GameSetting.ins.LoginWebUrl + "/server/allVersionServer";
        WWWForm serverForm = new WWWForm();
        serverForm.AddField("gameId", MGameId);
        serverForm.AddField("version", GameSetting.ins.version);
        WWW webServersWWW = new WWW(getServersStr, serverForm);

        while (!webServersWWW.isDone)
        {
            yield return null;
        }

        // A network error gives an empty text. Any exception while parsing or reading "ret" leaves
        // retValue at -1, which the check below treats as failure.
        string webInfo = webServersWWW.error == null ? webServersWWW.text : string.Empty;
        webServersWWW.Dispose();
        JsonData webServerInfo = null;
        int retValue = -1;
        try
        {
            webServerInfo = JsonMapper.ToObject(webInfo);
            retValue = (int)webServerInfo["ret"];
        }
        catch
        {
            DebugHandler.LogError("错误:服务器列表返回数据解析出错:" + webInfo);
        }

        UIMask.ins.SetEnable(false);
        // Only a ret of exactly 0 counts as success here, while the web login treats any value of
        // 0 or more as success.
        if (retValue != 0)
        {
            m_CurServer = null;
            string tipStr = Wars_Values.stringsDic[82];
            Singleton<CommonFunc>.Instance.ShowMsgBox(tipStr);
            MessageBox.GotoNext(MessageBoxType.GetServers);
            m_SelectBkTrans.SetParent(m_ScrollViewTrans);
            m_SelectBkTrans.gameObject.SetActive(false);
            // Goes backwards because DestroyImmediate removes each child at once, which would
            // shift the indexes of a forward loop.
            for (int i = m_ServersParent.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(m_ServersParent.GetChild(i).gameObject);
            }

            m_CurSelectName.text = string.Empty;
            m_IsGetServersError = true;
        }
        else
        {
            m_IsGetServersError = false;
            string recommendServerID = (string)webServerInfo["recommendSvr"];
            m_ServersInfoList.Clear();
            // Every field of each status entry is read as a string, matching how ServerInfo stores
            // them.
            for (int i = 0; i < webServerInfo["status"].Count; i++)
            {
                ServerInfo tempInfo = new ServerInfo();
                tempInfo.Host = (string)webServerInfo["status"][i]["Host"];
                tempInfo.ManualStatus = (string)webServerInfo["status"][i]["ManualStatus"];
                tempInfo.Num = (string)webServerInfo["status"][i]["Num"];
                tempInfo.Port = (string)webServerInfo["status"][i]["Port"];
                tempInfo.RealStatus = (string)webServerInfo["status"][i]["RealStatus"];
                tempInfo.ServerID = (string)webServerInfo["status"][i]["ServerID"];
                tempInfo.ServerName = (string)webServerInfo["status"][i]["ServerName"];
                tempInfo.Time = (string)webServerInfo["status"][i]["Time"];
                tempInfo.GameID = (string)webServerInfo["status"][i]["GameID"];
                tempInfo.Version = (string)webServerInfo["status"][i]["Version"];
                m_ServersInfoList.Add(tempInfo);
            }

            ShowServers();
            if (m_CurServer == null)//第一次进来是Null
            {
                m_CurServer = GetRecommendServerInfo(m_ServersInfoList, recommendServerID);
            }
            else
            {
                string ipStr = m_CurServer.Host;
                string portStr = m_CurServer.Port;
                ServerInfo listedServer = m_ServersInfoList.Find(
                    delegate (ServerInfo t)
                    {
                        // Matches by Host and Port because an entry restored from PlayerPrefs has
                        // no ServerID.
                        return t.Host.Equals(ipStr) && t.Port.Equals(portStr);
                    }
                    );
                //如果在列表中找到了
                if (listedServer != null)
                {
                    m_CurServer = listedServer;
                    // Plain name without a colour tag; OnClickServer below sets it again through
                    // ShowCurServer.
                    m_CurSelectName.text = m_CurServer.ServerName;
                }
                else//没找到就用推荐的服务器
                {
                    m_CurServer = GetRecommendServerInfo(m_ServersInfoList, recommendServerID);
                }
            }

            // m_CurServer stays null when the recommended ID is not in the list, so nothing is
            // highlighted and the Go button shows message 9.
            if (m_CurServer != null)
            {
                string objName = "Server" + m_CurServer.ServerID.ToString() + "/Temp/ClickBK";
                GameObject serverClickObj = m_ServersParent.Find(objName).gameObject;
                OnClickServer(serverClickObj);
            }
        }
        MessageBox.GotoNext(MessageBoxType.GetServers);
    }

    /// <summary>
    /// Returns the first entry whose ServerID equals recomID as a string, or logs and returns null.
    /// </summary>
    private ServerInfo GetRecommendServerInfo(List<ServerInfo> infoList, string recomID)
    {
        ServerInfo recommendServer = infoList.Find(
                    delegate (ServerInfo t)
                    {
                        return t.ServerID.Equals(recomID);
                    }
                    );

        if (recommendServer == null)
        {
            Debug.LogError("错误:找不到推荐的服务器,ID:" + recomID);
        }
        return recommendServer;
    }

    /// <summary>
    /// Rebuilds the server list UI from m_ServersInfoList. It parks and hides the selection
    /// background, destroys the old items, then creates one named item per entry with its name, ID
    /// and state icon.
    /// </summary>
    private void ShowServers()
    {
        m_SelectBkTrans.SetParent(m_ScrollViewTrans);
        m_SelectBkTrans.gameObject.SetActive(false);

        for (int i = m_ServersParent.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(m_ServersParent.GetChild(i).gameObject);
        }

        for (int i = 0; i < m_ServersInfoList.Count; i++)
        {
            GameObject serverRootObj = GameObject.Instantiate(m_ServerItemPrefab);
            string serverIdStr = m_ServersInfoList[i].ServerID;

            GameObject serverGoBtn = serverRootObj.transform.GetChild(0).Find("ClickBK").gameObject;
            // The ID attached here is what OnClickServer reads back with UIContext.Get.
            UIContext.Attach(serverGoBtn, serverIdStr);
            // += on a new instance, so each item has exactly one click handler.
            UGUIListener.Get(serverGoBtn).onClick += OnClickServer;
            serverRootObj.transform.SetParent(m_ServersParent);
            serverRootObj.transform.localPosition = Vector3.zero;
            serverRootObj.transform.localScale = Vector3.one;
            serverRootObj.transform.localEulerAngles = Vector3.zero;
            serverRootObj.transform.SetAsLastSibling();
            serverRootObj.SetActive(true);
            // GoToLastBattleServer, GetRecommendServerAndShow and the Tab handler find items by
            // this name.
            serverRootObj.name = "Server" + serverIdStr;
            serverRootObj.transform.GetChild(0).Find("Name").GetComponent<Text>().text
                = m_ServersInfoList[i].ServerName;
            int manualStateInt = -1000;
            int realStateInt = -1000;
            try
            {
                manualStateInt = Int32.Parse(m_ServersInfoList[i].ManualStatus);
                realStateInt = Int32.Parse(m_ServersInfoList[i].RealStatus);
            }
            catch
            {
                DebugHandler.LogError("服务器状态解析成int出错,ManualStatus:" + m_ServersInfoList[i].ManualStatus + ",RealStatus:" + m_ServersInfoList[i].RealStatus);
                // An entry whose status does not parse keeps the prefab's state icon; its name and
                // click handler are already set.
                continue;
            }
            // A negative manual status defers to the real status; for example ManualStatus "-1"
            // and RealStatus "3" give state 3.
            int serverState = manualStateInt < 0 ? realStateInt : manualStateInt;
            try
            {
                serverRootObj.transform.GetChild(0).Find("State").GetComponent<Image>().sprite
                    = GetServerStateSprite(serverState.ToString());
            }
            catch
            {
                DebugHandler.LogError("错误:服务器状态超出范围,severState:" + serverState);
            }
        }
    }

    #endregion 服务器列表操作

    #region 快捷键操作

    /// <summary>
    /// PC-only shortcuts, ignored while a message box is open. Enter starts the delayed login on
    /// the login part or connects on the server list. Tab switches focus between the account and
    /// password fields, or moves the selection to the next server.
    /// </summary>
    private void OnKeyEventOnPC()
    {
        if (GameSetting.ins.IsPCPlatform == false)
        {
            return;
        }
        if (MessageBox.ins.m_RootObj.activeSelf)
        {
            return;
        }

        //回车
        if (Input.GetKeyDown(KeyCode.Return))
        {
            // On the quick-login setup (m_IsEnterGame false), Enter does nothing on the login
            // part.
            if (m_LoginPart.activeSelf && m_IsEnterGame)
            {
                StartCoroutine(DelayGoToServer());
            }
            // Both Enter checks are independent, so if both parts are active both actions run.
            if (m_SelectServerObj.activeSelf && m_ServersInfoList.Count > 0)
            {
                GotoGameFunc();
            }
        }
        //Tab键
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (m_LoginPart.activeSelf == true)
            {
                m_IsSelectAccountInput = !m_IsSelectAccountInput;
                if (m_IsSelectAccountInput)
                {
                    Singleton<CommonFunc>.Instance.SetInputFieldSelect(m_AccountInput);
                }
                else
                {
                    Singleton<CommonFunc>.Instance.SetInputFieldSelect(m_PasswordInput);
                }
            }

            if (m_SelectServerObj.activeSelf == true)
            {
                if (m_ServersInfoList.Count <= 0)
                {
                    return;
                }

                // No server has been clicked since the list was loaded, so there is no position to
                // advance from.
                if (m_CurServerChildIndex < 0) //表示没有选过服务器
                {
                    return;
                }

                // Wraps to the first entry: with 3 servers and the current index 2, the next is
                // index 0.
                int index = m_CurServerChildIndex + 1 >= m_ServersInfoList.Count ? 0 : m_CurServerChildIndex + 1;
                string objName = "Server" + m_ServersInfoList[index].ServerID.ToString() + "/Temp/ClickBK";
                OnClickServer(m_ServersParent.Find(objName).gameObject);
            }
        }
    }

    /// <summary>
    /// 因为键盘回车直接进入游戏，会导致直接点击的Toggle无效，所以延迟一帧
    /// </summary>
    /// <returns></returns>
    IEnumerator DelayGoToServer()
    {
        yield return null;
        // The null argument is ignored by OnClickEnterGame.
        OnClickEnterGame(null);
        StopCoroutine("DelayGoToServer");
    }

    #endregion 快捷键操作

    #region 快捷登录

    /// <summary>
    /// Quick path: with no stored account it fast-registers; otherwise it logs in with the stored
    /// credentials. Both go on to connect without the player picking a server, because
    /// m_IsEnterGame is false.
    /// </summary>
    public void CallForQuickLogin()
    {
        m_IsEnterGame = false;
        if (Singleton<NFLDataMgr>.Instance.GetString("NFLAcount") == string.Empty)
        {
            StartCoroutine(WebRegFast(MWebRegAccountMaxTime));
        }
        else
        {
            m_AccountInput.text = Singleton<NFLDataMgr>.Instance.GetString("NFLAcount");
            m_PasswordInput.text = Singleton<NFLDataMgr>.Instance.GetString("NFLPassword");
            StartCoroutine(WebLoginNormal(MConnectWebMaxTime));
        }
    }

    /// <summary>
    /// Logs in with the stored credentials without the length checks in OnClickEnterGame.
    /// </summary>
    public void CallForNormalLogin()
    {
        m_IsEnterGame = true;
        m_AccountInput.text = Singleton<NFLDataMgr>.Instance.GetString("NFLAcount");
        m_PasswordInput.text = Singleton<NFLDataMgr>.Instance.GetString("NFLPassword");
        StartCoroutine(WebLoginNormal(MConnectWebMaxTime));
    }

    #endregion 快捷登录
    /// <summary>
    /// Hides the login part and rebuilds the start screen; this is the login part's return button.
    /// </summary>
    public void ReturnToGameStart(GameObject obj)
    {
        m_LoginPart.SetActive(false);
        m_GameStartScreen.InitializeStartGamePanelUI();
    }

    #region 登录重复界面

    /// <summary>
    /// Fills and shows the duplicate-login tips box. A null callback leaves that button's earlier
    /// handler in place, because handlers are replaced with = only when a callback is given.
    /// </summary>
    public void ShowTips(string cancelStr, string okStr, string contentStr,
                UGUIListener.VoidDelegate cancelFunc, UGUIListener.VoidDelegate okFunc)
    {
        m_TipsCancelText.text = cancelStr;
        m_TipsOKText.text = okStr;
        m_TipsContentText.text = contentStr;
        m_TipsRoot.SetActive(true);
        if (cancelFunc != null)
        {
            UGUIListener.Get(m_TipsCancelBtn).onClick = cancelFunc;
        }
        if (okFunc != null)
        {
            UGUIListener.Get(m_TipsOKBtn).onClick = okFunc;
        }
    }

    #endregion 登录重复界面
    /// <summary>
    /// Starts NFLMain's version check as a coroutine on this panel, so it stops if the panel is
    /// destroyed.
    /// </summary>
    private void GetVersionInfo(bool isFromLoginError = false, int errorCode = -1)
    {
        StartCoroutine(NFLMain.ins.CheckGameVersion(false, false, false, -1));
    }

    /// <summary>
    /// Fills the fields from storage only when remember-account is on and both fields are empty.
    /// m_IsEnterGame then becomes true if anything was loaded, and the enter button shows string 7
    /// or 8.
    /// </summary>
    public void LoadSavedAccountAndPw(bool isFromLoginPart)
    {
        if (m_RememberAccount.isOn && (m_AccountInput.text.Length == 0)
            && (m_PasswordInput.text.Length == 0))
        {
            m_AccountInput.text = Singleton<NFLDataMgr>.Instance.GetString("NFLAcount");
            m_PasswordInput.text = Singleton<NFLDataMgr>.Instance.GetString("NFLPassword");
            // With nothing stored, both fields stay empty, so m_IsEnterGame becomes false and the
            // Enter key stops starting a login.
            m_IsEnterGame = (m_AccountInput.text.Length > 0) || (m_PasswordInput.text.Length > 0);
            m_EnterGameText.text = m_IsEnterGame ? Wars_Values.stringsDic[7] : Wars_Values.stringsDic[8];
        }
        if (isFromLoginPart)
        {
            // Focuses the account field and syncs the Tab state, so the next Tab moves to the
            // password field.
            Singleton<CommonFunc>.Instance.SetInputFieldSelect(m_AccountInput);
            m_IsSelectAccountInput = true;
        }
    }

    /// <summary>
    /// Sets the flag to 1 and writes PlayerPrefs only when it is not already 1, so repeated calls
    /// after the first cost nothing.
    /// </summary>
    private void SetIsSavedNFLDataToOutFile()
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

    #endregion 逻辑功能

    public enum ServerState
    {
        None = 0,
        //拥挤
        Crowd = 1,
        //火爆
        Hot = 2,
        //流畅
        Fluency = 3,
        //维护中
        Maintain = 4
    }

    /// <summary>
    /// NFLSelf is the zero value, so it is m_LoginType's starting value.
    /// </summary>
    public enum LoginType
    {
        //注册系统账号->登录游戏服务器
        NFLSelf = 0,
        //SDK账号接入->登录游戏服务器
        SDK = 1,
        //FB账号接入->登录游戏服务器
        Facebook = 2
    }

    /// <summary>
    /// Inclusive length limits checked by OnClickRegImmediately and shown in its message; being
    /// public, the scene may change them.
    /// </summary>
    public int m_AccountMinCount = 5;
    public int m_AccountMaxCount = 50;
    public int m_CodeMinCount = 6;
    public int m_CodeMaxCount = 16;

    private Dictionary<int, List<ServerCfg>> m_ServerRegionInfosDic = new Dictionary<int, List<ServerCfg>>();

    private List<ServerRegionCfg> m_ServerRegionsList = new List<ServerRegionCfg>();
    private List<ServerCfg> m_AllServersList = new List<ServerCfg>();

    /// <summary>
    /// Timeouts in seconds, compared with differences of Time.realtimeSinceStartup: the first for
    /// web login and SDK login, the second for registration.
    /// </summary>
    public float MConnectWebMaxTime = 60f;
    public float MWebRegAccountMaxTime = 5f;

    /// <summary>
    /// Sent both in Req_Login and in NetManager.loginInfo.
    /// </summary>
    public int sex = 1;

    //新服务器列表相关
    private List<ServerInfo> m_ServersInfoList = new List<ServerInfo>();
    /// <summary>
    /// Which field the next Tab focuses; LoadSavedAccountAndPw resets it to the account field.
    /// </summary>
    private bool m_IsSelectAccountInput = true;
    /// <summary>
    /// Index of the selected entry in m_ServersInfoList; -1 means nothing has been clicked since
    /// the last list load.
    /// </summary>
    private int m_CurServerChildIndex = -1;
    /// <summary>
    /// String form of the ID from the recommended-server answer; GoToLastBattleServer looks it up
    /// in the list.
    /// </summary>
    private string RecommendServerID = "0";
    /// <summary>
    /// Appended to the first MD5 of each password before the second MD5, for login, registration
    /// and the locally computed mPwd.
    /// </summary>
    private string _secretKey = "YOUR_SECRET_KEY";
}
