using NFLCfg;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store: quick purchases of gold go through the app store's billing; officers are recruited
/// with draws, whose results the officer pool panel shows.
/// </summary>
public class GameStorePanel : BaseUIClass
{
    public string m_GoldProductId = "gold_pack";
    /// <summary>The recruit draw the store offers (WarsDrawCfg ID).</summary>
    public int m_DrawID = 1;
    public Text m_TicketText;
    public GameObject m_PoolBtn;
    public GameObject m_DrawBtn;
    public GameObject m_ReturnBtn;

    /// <summary>
    /// Buys the gold pack for the panel the player came from; the answer is shown in a box.
    /// </summary>
    public void FastBuyGold(BaseUIClass from, bool isFromBattle)
    {
        MonoSingleton<Purchaser>.Instance.Buy(m_GoldProductId, paid =>
            MessageBox.Show(new MessageBoxInfo { contentStrId = paid ? 2291 : 2290 }));
    }

    public override void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
        if (isVisible)
        {
            _showTickets();
        }
    }

    private WarsDrawCfg _drawCfg
    {
        get { return CfgMgr.Instance.GetFromUniqueDic<WarsDrawCfg>(CfgType.WarsDraw, m_DrawID); }
    }

    private void _showTickets()
    {
        MsgClass.PlayerDrawInfo info;
        Wars_Values.p_data.DrawInfoDic.TryGetValue(_drawCfg.DrawType, out info);
        m_TicketText.text = (info == null ? 0 : info.drawItemNum).ToString();
    }

    private void _onPool(GameObject go)
    {
        OfficerPoolPanel pool = UIManager.ins.GetCompByName<OfficerPoolPanel>("OfficerPoolPanel");
        pool.SetShowType(OfficerPoolPanel.ShowType.Pool);
        pool.SetVisible(true);
        pool.SetPoolIconInfo(_drawCfg.PoolID);
    }

    private void _onDraw(GameObject go)
    {
        Singleton<CommonFunc>.Instance.ShowSendMsgBox(MessageBoxType.DrawCardWaiting);
        NetManager.Send(new MsgClass.Req_Draw { drawID = m_DrawID }, CToSEventCode.Draw_Req, null);
    }

    /// <summary>The draw's result in the pool panel, which offers to draw again.</summary>
    private void _receiveDraw(SessionData sd)
    {
        MessageBox.GotoNext(MessageBoxType.DrawCardWaiting);
        MsgClass.Ans_Draw msg = sd.getData<MsgClass.Ans_Draw>();
        OfficerPoolPanel pool = UIManager.ins.GetCompByName<OfficerPoolPanel>("OfficerPoolPanel");
        pool.SetShowType(OfficerPoolPanel.ShowType.DrawResult);
        pool.SetVisible(true);
        pool.SetAgainData(CfgMgr.Instance.GetFromUniqueDic<WarsDrawCfg>(CfgType.WarsDraw, msg.drawID));
        pool.SetPoolIconInfo(msg.goodsInfo);
        pool.SetBagFull(msg.isBagFull);
        _showTickets();
    }

    private void _receiveDrawError(SessionData sd)
    {
        MessageBox.GotoNext(MessageBoxType.DrawCardWaiting);
        Singleton<CommonFunc>.Instance.ShowErrorMsgBox(sd.getData<MsgClass.ErrorMes>().errorCode);
    }

    private void Awake()
    {
        UGUIListener.Get(m_PoolBtn).onClick = _onPool;
        UGUIListener.Get(m_DrawBtn).onClick = _onDraw;
        UGUIListener.Get(m_ReturnBtn).onClick = go => UIManager.ins.SetUIVisible<MainMenuPanel>("MainMenuPanel", true);
        EventClass.AddListener(SToCEventCode.Draw_Ans, _receiveDraw);
        EventClass.AddErrorListener(SToCEventCode.Draw_Ans, _receiveDrawError);
    }

    private void OnDestroy()
    {
        EventClass.RemoveListener(SToCEventCode.Draw_Ans, _receiveDraw);
        EventClass.RemoveErrorListener(SToCEventCode.Draw_Ans, _receiveDrawError);
    }
}
