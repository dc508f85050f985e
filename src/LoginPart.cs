/*
 * Turns UIMask off and has the login panel load the saved account and password each time this
 * object is enabled; Start logs one analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using NFLCfg;

//一開始的Login
public class LoginPart : MonoBehaviour {

    public LoginPanel m_LoginPanel;
    void Start()
    {
        GameAnalysticsHandler._ins.SetEvent(GameAnalysticsHandler.EventEnum.EnterLoginPanel);
    }
    void OnEnable () {
        UIMask.ins.SetEnable(false);
        m_LoginPanel.LoadSavedAccountAndPw(true);
    }

    void OnDisable()
    {
    }

}
