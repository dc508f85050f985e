/*
 * Runs a panel where the player adjusts the six armor thicknesses of the ship selected at the dock
 * and sends the new values to the server. Opening the panel loads the ship's stored armor into a
 * working array and a baseline array. Holding or tapping the add and minus buttons, or their
 * keyboard keys, changes the working array in Update. Each change recomputes displacement, cost
 * and text colours against the baseline. Applying sends the six values; the success callback
 * writes them back into the ship data and makes them the new baseline.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ArmorPanel : BaseUIClass
{
    Transform m_CurTrans;

    /// <summary>
    /// Add buttons in slot order: 0 to 2 are belt front, middle and rear, 3 to 5 are deck front,
    /// middle and rear, 6 raises all belt slots and 7 raises all deck slots. AddDelegate attaches
    /// each button's index to it, and Update reads it back.
    /// </summary>
    public GameObject[] m_AddBtnObjs;
    /// <summary>
    /// Minus buttons with the same index layout as m_AddBtnObjs.
    /// </summary>
    public GameObject[] m_MinusBtnObjs;
    /// <summary>
    /// One label per armor slot, indexed like m_CurValues.
    /// </summary>
    public Text[] m_ValueTexts;
    public Text GoldCoinText = null;
    public Text SilverCoinText = null;
    /// <summary>
    /// Highlight frames for the six armor areas. Buttons 6 and 7 light three of them at once.
    /// </summary>
    public GameObject[] Lines;
    /// <summary>
    /// Index of the button whose highlight is currently shown, so the next enter can hide it first.
    /// </summary>
    int LastButtonIndex;
    public GameObject m_CloseBtn;
    public Text m_ChangeCostText;
    public GameObject m_UpdateSetObj;           //套用更新按钮
    public GameObject m_ResetObj;      //重置按钮
    public RectTransform m_SideRectTrans;
    public Transform m_DeckTrans;
    float m_TimeCounter;    //用来计时的counter
    /// <summary>
    /// True while the pointer or key is held on an add or minus button. Update grows m_TimeCounter
    /// only while this is set and m_IsExitBtn is clear.
    /// </summary>
    bool m_IsEnterBtn = false;
    GameObject m_CurSelectBtnObj = null;    //当前选择的按钮
    /// <summary>
    /// Direction of the held button: true for add, false for minus.
    /// </summary>
    bool m_IsPressAddBtn = false;
    PlayerData.PLAYERSHIP m_CurShipInfo = null; //当前选中的船的信息
    Wars_ObjectData m_CurShipObjectData = null; //当前选中船的图兰表数据
    public Text m_DisplacementText = null;
    int m_LeftDisplacement; //当前改动的值计算出来的剩余排水量
    /// <summary>
    /// Working armor values in tenths of an inch, ordered belt F, M, R, then deck F, M, R. They are
    /// floats so that a held button can add fractional steps each frame. Everything else reads them
    /// through an int cast.
    /// </summary>
    float[] m_CurValues = new float[6];
    /// <summary>
    /// Copy of m_CurValues taken at the start of every Update. UpdateDataAndShow copies it back
    /// when an increase pushes displacement past the maximum.
    /// </summary>
    float[] m_lastValues = new float[6];
    /// <summary>
    /// Baseline values as last loaded from the ship data. Cost, displacement delta, change
    /// detection and text colour are all measured against it.
    /// </summary>
    float[] m_SettedValues = new float[6];
    public int m_AdvanceClickSpeed = 1; //一次单击的增加量,2的意思是0,2,4……
    /// <summary>
    /// Units per second added or removed while a button is held. With the default 10, the value
    /// changes by 1.0 inch per second of holding.
    /// </summary>
    public float m_AdvancePressSpeed=10;
    public float MMaxClickTime = 0.5f;  //最大按压时间
    /// <summary>
    /// Set when the held button is released or left. Update then runs its release branch once and
    /// clears the flag through ResetBtnsState. Enter handlers ignore input while it is set.
    /// </summary>
    bool m_IsExitBtn = true;

    public GameObject m_FastGoldBtn = null;
    public GameObject m_FastSilverBtn = null;

    public int m_DockIndex = 1;//码头的索引

    #region 开启和消失
    /// <summary>
    /// 设置面板可见或不可见
    /// </summary>
    /// <param name="isVisible"></param>
    public override void SetVisible(bool isVisible)
    {
        // The UI mask is switched on before the panel is built and switched off 0.15 s later by
        // DelayHideUIMaskObj.
        if (isVisible)
        {
            UIMask.ins.SetEnable(true);
            ShowAtVisible();
            StartCoroutine(DelayHideUIMaskObj());
        }
        else
        {
            Hide();
            UIMask.ins.SetEnable(false);
        }
    }
    IEnumerator DelayHideUIMaskObj()
    {
        yield return new WaitForSeconds(0.15f);
        UIMask.ins.SetEnable(false);
    }
    private void ShowAtVisible()
    {
        // Removing the handlers before InitAtVisible adds them again keeps repeated show calls
        // from subscribing every handler twice.
        RemoveDelegate();
        this.gameObject.SetActive(true);
        InitAtVisible();
    }
    private void Hide()
    {
        RemoveDelegate();
        this.gameObject.SetActive(false);
    }
    private void InitAtVisible()
    {
        // The order matters: the data must be loaded before AddDelegate and InitShow, because
        // InitShow reads m_CurShipInfo and the value arrays.
        FindObjs();
        //初始化文本
        InitText();
        //初始化数据
        InitDataAtVisible();
        //挂载事件
        AddDelegate();
        //初始化
        InitShow();
    }

    void FindObjs()
    {
        m_CurTrans = transform;
    }
    /// <summary>
    /// 在点击重置进入的情况下初始化数据
    /// </summary>
    private void InitDataAtResetBtn()
    {
        //重置数据
        ResetValuesAtResetBtn();
        //初始化其他数据
        InitDataOther();
    }
    /// <summary>
    /// 在开启界面下初始化数据
    /// </summary>
    private void InitDataAtVisible()
    {
        //重置数据
        ResetValuesAtVisible();
        //初始化其他数据
        StartCoroutine(DelayResetValuesAtVisible());
        // InitDataOther runs after ResetValuesAtVisible, so it overwrites the zero in
        // m_LeftDisplacement with the ship's stored displacement. It also refills both value
        // arrays from the ship's armor.
        InitDataOther();
    }
    /// <summary>
    /// 初始化所需要的数据
    /// </summary>
    private void InitDataOther()
    {
        //获取码头界面设置的当前选中船信息
      m_CurShipInfo = Wars_Values.p_data.p_ships[Wars_Values.p_data.GetDockSelected()];
        //作为当前的初始信息
        m_LeftDisplacement = m_CurShipInfo.displacement;
        //获取当前船的数据
        m_CurShipObjectData = Wars_Values.ShipInfo(m_CurShipInfo.shipClass);
        //根据服务器返回数据更新值
        GetCurShipArmorInfo();
    }
    /// <summary>
    /// 得到信息由服务器发送来的当前船的装甲数据
    /// </summary>
    void GetCurShipArmorInfo()
    {
        // Copies the six stored armor fields into the working array in the fixed belt F, M, R,
        // deck F, M, R order. The loop below then makes the same numbers the baseline. After this
        // call nothing counts as changed, the cost is zero and every label would be white.
        m_CurValues[0] = m_CurShipInfo.armor.beltArmorF;
        m_CurValues[1] = m_CurShipInfo.armor.beltArmorM;
        m_CurValues[2] = m_CurShipInfo.armor.beltArmorR;
        m_CurValues[3] = m_CurShipInfo.armor.deckArmorF;
        m_CurValues[4] = m_CurShipInfo.armor.deckArmorM;
        m_CurValues[5] = m_CurShipInfo.armor.deckArmorR;
        for (int i = 0; i < m_CurValues.Length; i++)
        {
            m_SettedValues[i] = m_CurValues[i];
        }
    }
    /// <summary>
    /// 当点击重置进行Init操作的情况下的数据重置
    /// </summary>
    void ResetValuesAtResetBtn()
    {
        // This reset leaves m_IsExitBtn clear, so button input works immediately after a reset.
        // The open path instead starts with the flag set.
        m_LeftDisplacement = 0;     //当前改动的值计算出来的剩余排水量
        m_IsEnterBtn = false;
        m_IsExitBtn = false;
    }
    /// <summary>
    /// 重置值
    /// </summary>
    void ResetValuesAtVisible()
    {
        m_LeftDisplacement = 0;     //当前改动的值计算出来的剩余排水量
        m_IsEnterBtn = false;
        // With the flag set, the first Update after opening takes the release branch with no
        // selected button, logs, and clears the flag through ResetBtnsState.
        m_IsExitBtn = true;
    }
    IEnumerator DelayResetValuesAtVisible()
    {
        yield return new WaitForSeconds(0.2f);
        m_IsExitBtn = false;
    }
    /// <summary>
    /// 初始化文本
    /// </summary>
    private void InitText()
    {
    }
    /// <summary>
    /// 把初始化一定要显示的东东给显示出来
    /// </summary>
    private void InitShow()
    {
        InitLines();
        //设置剩余排水量
        string _sDis =  Singleton<CommonFunc>.Instance.GetCurrentShipDis(true).ToString() + "/";
        _sDis += Wars_Values.ShipInfo(m_CurShipInfo.shipClass).shipData[0].maxDisplace.ToString();
        m_DisplacementText.text = _sDis;
        //设置玩家的金币和银币数
        GoldCoinText.text = Wars_Values.p_data.p_moneyG.ToString();
        SilverCoinText.text = Wars_Values.p_data.p_moneyN.ToString();
        //设置改动装甲花费值的文本
        m_ChangeCostText.text = "0";
        // Redraws all six labels from the freshly loaded values. ResetTextColor below then forces
        // them white, matching the fact that current equals baseline.
        for(int i=0;i<m_CurValues.Length;i++)
        {
            UpdateATextShow(i);
        }
        
        ResetTextColor();
    }
    private void TellInitShowOver()
    {

    }

    #endregion
    #region 于界面元素进行交互的事件挂载
    /// <summary>
    /// 挂载事件
    /// </summary>
    private void AddDelegate()
    {
        // Click and hover handlers are added with +=, which is why RemoveDelegate must run first
        // on every open. The two quick-buy buttons are assigned with = and cleared with null
        // instead.
        AddNetworkEvent();
        UGUIListener.Get(m_CloseBtn).onClickNoSound += OnClickClose;
        UGUIListener.Get(m_UpdateSetObj).onClick += OnClickUpdateSet;
        UGUIListener.Get(m_ResetObj).onClick += OnClickReset;

        for (int i = 0; i < m_AddBtnObjs.Length; i++)
        {
            UGUIListener.Get(m_AddBtnObjs[i]).onEnter += OnEnterAddBtn;
            UGUIListener.Get(m_AddBtnObjs[i]).onExit += OnExitAddBtn;
            // Stores the slot index on the button object. Update and the enter handlers retrieve
            // it with UIContext.Get<int> to decide which slot or group to change.
            UIContext.Attach(m_AddBtnObjs[i], i);
        }

        for (int i = 0; i < m_AddBtnObjs.Length; i++)
        {
            UGUIListener.Get(m_MinusBtnObjs[i]).onEnter += OnEnterMinusBtn;
            UGUIListener.Get(m_MinusBtnObjs[i]).onExit += OnExitMinusBtn;
            UIContext.Attach(m_MinusBtnObjs[i], i);
        }
        UGUIListener.Get(m_FastGoldBtn).onClick = OnClickFastGoldBtn;
        UGUIListener.Get(m_FastSilverBtn).onClick = OnClickFastSilverBtn;
    }
    /// <summary>
    /// 监听服务器事件
    /// </summary>
    private void AddNetworkEvent()
    {
        //监听修改装甲的返回
        EventClass.AddListener(SToCEventCode.Cmd_ModifyArmorSuccess, _receiveModifyArmor);
        // Success and error for the armor request both arrive under the same event code, in
        // separate listener lists.
        EventClass.AddErrorListener(SToCEventCode.Cmd_ModifyArmorSuccess, _receiveModifyArmorError);
        DebugHandler.Log("已监听修改装甲的服务器事件");
        //监听玩家金钱改变
        EventClass.AddListener(SToCEventCode.Cmd_PlayerWarsInfoChg, _receivePlayerWarsInfoChg);
    }
    
    /// <summary>
    /// 接收进阶信息
    /// </summary>
    /// <param name="sd"></param>
    void _receiveModifyArmor(SessionData sd)
    {
        DebugHandler.Log("修改装甲返回成功");
        MsgClass.Ans_NormalReturn _normalReturn = sd.getData<MsgClass.Ans_NormalReturn>();
        DebugHandler.Log("修改装甲返回成功,成功码:" + _normalReturn.retCode);
        // Advances the waiting message box opened as ShowSendMsgBox(MessageBoxType.ModifyArmor)
        // when the request was sent. The error handler advances the same box.
        MessageBox.GotoNext(MessageBoxType.ModifyArmor);
        //设置提示
        MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(223);
        DebugHandler.Log("正显示进阶");
        //修改本地数据
        m_CurShipInfo.armor.beltArmorF = (int)m_CurValues[0];
        m_CurShipInfo.armor.beltArmorM = (int)m_CurValues[1];
        m_CurShipInfo.armor.beltArmorR = (int)m_CurValues[2];
        m_CurShipInfo.armor.deckArmorF = (int)m_CurValues[3];
        m_CurShipInfo.armor.deckArmorM = (int)m_CurValues[4];
        m_CurShipInfo.armor.deckArmorR = (int)m_CurValues[5];
        m_CurShipInfo.displacement = m_LeftDisplacement;
        m_ChangeCostText.text = "0";
        // Reloading from the just-updated ship data moves the baseline to the committed values, so
        // the next edit's cost and delta start from zero.
        GetCurShipArmorInfo();
        ResetTextColor();
    }
    void ResetTextColor()
    {
        for (int i = 0; i < m_ValueTexts.Length; i++)
        {
            // White marks an unchanged value. UpdateATextShow uses yellow for an increase and
            // green for a decrease.
            m_ValueTexts[i].color = MWhiteColor;
        }
    }
    void _receiveModifyArmorError(SessionData sd)
    {
        MsgClass.ErrorMes _Err = sd.getData<MsgClass.ErrorMes>();
        Singleton<CommonFunc>.Instance.ShowErrorMsgBox(_Err.errorCode);
        MessageBox.GotoNext(MessageBoxType.ModifyArmor);
    }

    /// <summary>
    /// 接收金钱值改变
    /// </summary>
    /// <param name="sd"></param>
    void _receivePlayerWarsInfoChg(SessionData sd)
    {
        DebugHandler.Log("2015 ArmorPanel._receivePlayerWarsInfoChg");
        MsgClass.Ans_PlayerWarsInfoChg _Info = sd.getData<MsgClass.Ans_PlayerWarsInfoChg>();

        if (_Info == null)
        {
            DebugHandler.LogError("_receivePlayerWarsInfo Failed!! the data is null");
            return;
        }

        //金币
        if (_Info.goodsType == (int)NFLCfg.GoodsType.GOLD_MONEY)
        {
            // Only gold and silver updates are applied, to both the shared player data and the
            // labels. Any other goods type is ignored.
            Wars_Values.p_data.p_moneyG = _Info.num;
            this.GoldCoinText.text = _Info.num.ToString();
        }
        //银币
        else if (_Info.goodsType == (int)NFLCfg.GoodsType.NORMAL_MONEY)
        {
            Wars_Values.p_data.p_moneyN = _Info.num;
            this.SilverCoinText.text = _Info.num.ToString();
        }
    }
    /// <summary>
    /// 移除事件监听
    /// </summary>
    private void RemoveDelegate()
    {
        // Undoes every subscription made in AddDelegate and detaches the index stored on each add
        // and minus button.
        RemoveNetworkEvent();
        UGUIListener.Get(m_CloseBtn).onClickNoSound -= OnClickClose;
        UGUIListener.Get(m_UpdateSetObj).onClick -= OnClickUpdateSet;
        UGUIListener.Get(m_ResetObj).onClick -= OnClickReset;

        for (int i = 0; i < m_AddBtnObjs.Length; i++)
        {
            UGUIListener.Get(m_AddBtnObjs[i]).onEnter -= OnEnterAddBtn;
            UGUIListener.Get(m_AddBtnObjs[i]).onExit -= OnExitAddBtn;
            UIContext.Detach(m_AddBtnObjs[i]);
        }

        for (int i = 0; i < m_AddBtnObjs.Length; i++)
        {
            UGUIListener.Get(m_MinusBtnObjs[i]).onEnter -= OnEnterMinusBtn;
            UGUIListener.Get(m_MinusBtnObjs[i]).onExit -= OnExitMinusBtn;
            UIContext.Detach(m_MinusBtnObjs[i]);
        }
        UGUIListener.Get(m_FastGoldBtn).onClick = null;
        UGUIListener.Get(m_FastSilverBtn).onClick = null;

        
    }
    /// <summary>
    /// 断开网络监听
    /// </summary>
    private void RemoveNetworkEvent()
    {
        EventClass.RemoveListener(SToCEventCode.Cmd_ModifyArmorSuccess, _receiveModifyArmor);
        EventClass.RemoveErrorListener(SToCEventCode.Cmd_ModifyArmorSuccess, _receiveModifyArmorError);
        EventClass.RemoveListener(SToCEventCode.Cmd_PlayerWarsInfoChg, _receivePlayerWarsInfoChg);
    }

    /// <summary>
    /// 应用进阶数据
    /// </summary>
    /// <returns></returns>
    bool ApplyArmorData(ARMORBUFFER buffer)
    {
        // Always reports success, whatever buffer is given.
        return true;
    }
    /// <summary>
    /// 点击关闭按钮,关闭界面
    /// </summary>
    /// <param name="clickObj"></param>
    private void OnClickClose(GameObject clickObj)
    {
        // Asks UIManager to show the main menu. The click sound plays only when a SourceManager3
        // instance exists.
        UIManager.ins.SetUIVisible<MainMenuPanel>("MainMenuPanel", true);

		if (null != SourceManager3.ins) {
			SourceManager3.ins.Play2DSound ("Click2");
		}
    }
    /// <summary>
    /// 点击套用更新,向服务器发送请求,如果成功则更新数据
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickUpdateSet(GameObject obj)
    {
        DebugHandler.Log("套用更新");
        // Null presence is checked here only on this path. The label and cost code assumes
        // InitDataOther has already loaded the ship.
        if (m_CurShipInfo == null)
        {
            DebugHandler.LogError("错误:当前选中船的信息为空!");
            return;
        }
        //先检查修改的信息是否有值改变,如果没有值改变,抛出错误
        if (!IsValuesChanged())
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(224);
            return;
        }

        //先检查修改的信息是否超过最大值
        if (m_LeftDisplacement >= m_CurShipInfo.displacement && m_LeftDisplacement > Wars_Values.ShipInfo(m_CurShipInfo.shipClass).shipData[0].maxDisplace)
        {
            DebugHandler.LogError("错误:已超过当前船的最大排水量!");
            MessageBox.Show(new MessageBoxInfo
                { 
                contentStrId = 201
			});
            return;
        }
        //金币检查
        int price = 0;
        try
        {
            // The price is read back from the cost label that UpdateDataAndShow wrote from
            // CountChangeCost. A parse failure logs and stops without a message box.
            price = int.Parse(m_ChangeCostText.text);
        }
        catch
        {
            DebugHandler.LogError("错误:ArmorPanel.OnClickUpdateSet金钱花费解析出错!");
            return;
        }
        // The cost is checked against silver only. A net sale produces a negative price, which
        // always passes this check.
        if ((Wars_Values.p_data.p_moneyN -  price) < 0)
        {
            string txt = Wars_Values.stringsDic[107];
            Singleton<CommonFunc>.Instance.ShowMsgBox(txt);
            return;
        }
        //发送修改请求
        MsgClass.Req_ModifyArmor _Req = new MsgClass.Req_ModifyArmor();
        _Req.dockID = Wars_Values.p_data.GetDockSelected();//当前的码头ID
        DebugHandler.Log("码头编号:" + _Req.dockID);
        string _sArmorLog = "装甲数据:";
        // The six values go into armorValues in the same belt F, M, R, deck F, M, R order as
        // m_CurValues, truncated to int.
        for (int i = 0; i < 6; i++)
        {
            _Req.armorValues.Add((int)m_CurValues[i]);
            _sArmorLog = _sArmorLog + (int)(m_CurValues[i]) + ",";
        }
        DebugHandler.Log(_sArmorLog);
        NetManager.Send(_Req, CToSEventCode.Cmd_ModifyArmor, null);
        DebugHandler.Log("已发送修改装甲请求");
        // Opens a waiting box of type ModifyArmor. _receiveModifyArmor or _receiveModifyArmorError
        // advances it when the server answers.
        Singleton<CommonFunc>.Instance.ShowSendMsgBox(MessageBoxType.ModifyArmor);
    }
    /// <summary>
    /// 点击重置按钮,重置信息
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickReset(GameObject obj)
    {
        DebugHandler.Log("重置");
        if (!IsValuesChanged())
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(224);
            return;
        }
        // Resetting reloads the values from the locally stored ship armor, not from the server. It
        // discards unapplied edits, then InitShow redraws labels, displacement and a cost of "0".
        InitDataAtResetBtn();
        InitShow();
        //设置提示
        MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(222);
    }
    /// <summary>
    /// 检查设置的数据进行修改之后值是否改变了
    /// </summary>
    /// <returns></returns>
    bool IsValuesChanged()
    {
        // Returns true at the first slot whose integer part differs from the baseline. For
        // example, 120.4 against 120 is unchanged, but 121.0 against 120 is changed.
        bool isChanged = false;
        for (int i = 0; i < m_CurValues.Length; i++)
        {
            int _curValue = (int)m_CurValues[i];     //当前值
            int _settedValue = (int)m_SettedValues[i];  //已经设置的值
            if(_curValue!= _settedValue)
            {
                isChanged = true;
                break;
            }
        }
        return isChanged;
    }
    #endregion
    #region 数据展示

    /// <summary>
    /// 按压按钮增减的功能和单击按钮之间的设计是：单击按钮增减一定的值，如果按下去到了MMaxClickTime的时间则按压了按钮(当然如果长时间按压了
    /// 按钮则值的改变会是按照一定速率进行改变)，单击和按压的区分只有两个面板上的按钮区分开即可，两个面板上的按钮可以是同一个功能，
    /// 因此设计成一样的，这样减少代码量，减少工作量。
    /// </summary>
    private void Update()
    {

        // Key handling runs first, so a key pressed or released this frame sets the button flags
        // before the hold and release logic below reads them.
        OnKeyEventOnPC();

         // Snapshots the working values before any change this frame. UpdateDataAndShow restores
         // this snapshot, which also undoes earlier group steps made in the same frame.
         SaveOrRestoreValues(false);
        //检查进入按钮的时间
        if (Input.touchCount > 1)
            return;
        // A mouse release anywhere counts as leaving the button, so the release branch below runs
        // this frame.
        if(Input.GetMouseButtonUp(0))
            m_IsExitBtn = true;
        if(m_IsEnterBtn&&!m_IsExitBtn)
        {
            // Continuous change starts only once the hold has lasted MMaxClickTime. The counter is
            // increased after this check, so the first qualifying frame is the one after the
            // threshold is passed.
            if(m_TimeCounter>=MMaxClickTime)
            {
                // Index 6 moves all three belt slots and 7 moves all three deck slots. Indexes 0
                // to 5 move a single slot.
                int _selectBtnValue = UIContext.Get<int>(m_CurSelectBtnObj);
                
                if(m_IsPressAddBtn)
                {
                    if (_selectBtnValue == 6 || _selectBtnValue == 7)
                    {
                        if (_selectBtnValue == 6)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                // A step is taken only while the truncated result stays at or
                                // below 300 for belt slots. The float can therefore creep just
                                // under 301 while its int value, which is what is shown and sent,
                                // stays 300.
                                if ((int)(m_CurValues[i] + m_AdvancePressSpeed * Time.deltaTime) <= 300)
                                {
                                    m_CurValues[i] += m_AdvancePressSpeed * Time.deltaTime;
                                    UpdateDataAndShow();
                                }
                            }
                        }
                        if (_selectBtnValue == 7)
                        {
                            for (int i = 3; i < 6; i++)
                            {
                                // Deck slots use a limit of 200, or 20.0 inch as shown.
                                if ((int)(m_CurValues[i] + m_AdvancePressSpeed * Time.deltaTime) <= 200)
                                {
                                    m_CurValues[i] += m_AdvancePressSpeed * Time.deltaTime;
                                    UpdateDataAndShow();
                                }
                            }
                        }
                    }
                    else
                    {
                        //添加,并且超出一次性修改装甲度数就不进行修改
                        if((int)(m_CurValues[_selectBtnValue] + m_AdvancePressSpeed*Time.deltaTime)<=((_selectBtnValue<3)?300:200))
                        {
                            m_CurValues[_selectBtnValue] += m_AdvancePressSpeed * Time.deltaTime;
                            UpdateDataAndShow();
                        }
                        
                    }
                }
                else
                {
                    if (_selectBtnValue == 6 || _selectBtnValue == 7)
                    {
                        if (_selectBtnValue == 6)
                        {
                            for (int i = 0; i < 3; i++)
                            {
                                // A held decrease stops while the value is still just above zero.
                                // A tap, below, may reach exactly zero.
                                if ((m_CurValues[i] - m_AdvancePressSpeed * Time.deltaTime) > 0.00001f)
                                {
                                    m_CurValues[i] -= m_AdvancePressSpeed * Time.deltaTime;
                                    UpdateDataAndShow();
                                }
                            }
                        }
                        if (_selectBtnValue == 7)
                        {
                            for (int i = 3; i < 6; i++)
                            {
                                if ((m_CurValues[i] - m_AdvancePressSpeed * Time.deltaTime) > 0.00001f)
                                {
                                    m_CurValues[i] -= m_AdvancePressSpeed * Time.deltaTime;
                                    UpdateDataAndShow();
                                }
                            }
                        }
                    }
                    else
                    {
                        //减少,并且小于0就不减少了
                        if ((m_CurValues[_selectBtnValue] - m_AdvancePressSpeed * Time.deltaTime) > 0.00001f)
                        {
                            m_CurValues[_selectBtnValue] -= m_AdvancePressSpeed * Time.deltaTime;
                            UpdateDataAndShow();
                        }

                    }
                }
            }
            // Counts hold time only while the button is entered and not yet released. This time
            // decides between tap and hold at release.
            m_TimeCounter += Time.deltaTime;
        }
        //检查离开按钮的时间
        if(m_IsExitBtn)
        {
            if(m_CurSelectBtnObj!=null)
            {
                // A release before MMaxClickTime is a tap and applies one m_AdvanceClickSpeed
                // step. A longer hold already changed the value continuously, so nothing more is
                // added here.
                if(m_TimeCounter<MMaxClickTime)
                {
                    int _selectBtnValue = UIContext.Get<int>(m_CurSelectBtnObj);
                    if(m_IsPressAddBtn)
                    {
                        if (_selectBtnValue == 6 || _selectBtnValue == 7)
                        {
                            if (_selectBtnValue == 6)
                            {
                                for (int i = 0; i < 3; i++)
                                {
                                    // The tap uses the same per-slot limits as holding: 300 for
                                    // belt and 200 for deck, checked on the truncated result.
                                    if ((int)(m_CurValues[i] + m_AdvanceClickSpeed) <= 300)
                                    {
                                        m_CurValues[i] += m_AdvanceClickSpeed;
                                        UpdateDataAndShow();
                                    }
                                }
                            }
                            if (_selectBtnValue == 7)
                            {
                                for (int i = 3; i < 6; i++)
                                {
                                    if ((int)(m_CurValues[i] + m_AdvanceClickSpeed) <= 200)
                                    {
                                        m_CurValues[i] += m_AdvanceClickSpeed;
                                        UpdateDataAndShow();
                                    }
                                }
                            }
                        }
                        else
                        {
                            //添加,并且超出一次性修改装甲度数就不进行修改
                            if ((int)(m_CurValues[_selectBtnValue] + m_AdvanceClickSpeed) <= ((_selectBtnValue<3)?300:200))
                            {
                                m_CurValues[_selectBtnValue] += m_AdvanceClickSpeed;
                                UpdateDataAndShow();
                            }
                        }
                    }
                    else
                    {
                        if (_selectBtnValue == 6 || _selectBtnValue == 7)
                        {
                            if (_selectBtnValue == 6)
                            {
                                for (int i = 0; i < 3; i++)
                                {
                                    // A tap decrease is allowed when the result is zero or more.
                                    // With step 1, a value of 1 goes to 0, but 0 stays 0.
                                    if ((m_CurValues[i] - m_AdvanceClickSpeed) >= 0f)
                                    {
                                        m_CurValues[i] -= m_AdvanceClickSpeed;
                                        UpdateDataAndShow();
                                    }
                                }
                            }
                            if (_selectBtnValue == 7)
                            {
                                for (int i = 3; i < 6; i++)
                                {
                                    if ((m_CurValues[i] - m_AdvanceClickSpeed) >= 0f)
                                    {
                                        m_CurValues[i] -= m_AdvanceClickSpeed;
                                        UpdateDataAndShow();
                                    }
                                }
                            }
                        }
                        else
                        {
                            //减少,并且小于0就不减少了
                            if ((m_CurValues[_selectBtnValue] - m_AdvanceClickSpeed) >= 0f)
                            {
                                m_CurValues[_selectBtnValue] -= m_AdvanceClickSpeed;
                                UpdateDataAndShow();
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached on the release branch when no button was selected, for example the first
                // frame after opening or a mouse release over nothing.
                DebugHandler.Log("Exception");
            }
            // Clears enter, exit, timer and selection, so the next enter starts a fresh tap or
            // hold.
            ResetBtnsState();
        }
    }
    /// <summary>
    /// 更新单个text的展示
    /// </summary>
    /// <param name="textIndex"></param>
    private void UpdateATextShow(int textIndex)
    {
        //设置字符串的内容
        if ((int)m_CurValues[textIndex] > 0)
            m_ValueTexts[textIndex].text = ((int)m_CurValues[textIndex] / 10f).ToString("F1") + " Inch";
        else
            m_ValueTexts[textIndex].text = "0.0 Inch";
        //设置字符串的颜色
        int _curValue = (int)m_CurValues[textIndex];  //按压改变的值
        // The colour compares integer parts, so it changes only when the shown number differs from
        // the baseline.
        int _settedValue = (int)m_SettedValues[textIndex];    //已经设置的值
        if (_curValue == _settedValue)
        {
            m_ValueTexts[textIndex].color =MWhiteColor;
        }
        else
        {
            if (_curValue > _settedValue)
                m_ValueTexts[textIndex].color = MYellowColor;
            else
                m_ValueTexts[textIndex].color = MGreenColor;
        }
    }
    /// <summary>
    /// 数值改变后更新数据和展示
    /// </summary>
    void UpdateDataAndShow()
    {

        //算出当前改变的值
        m_LeftDisplacement = CountNewDisplacement();
        //如果当前修改的值计算出来的值大于船的最大排水量,警告
        if (m_LeftDisplacement > Wars_Values.ShipInfo(m_CurShipInfo.shipClass).shipData[0].maxDisplace)
        {
            // Only an increase is rolled back. The values return to the snapshot taken at the
            // start of the frame, displacement is recomputed, and message 4906 is shown. A
            // decrease that still leaves displacement over the maximum is kept.
            if (m_IsPressAddBtn)
            {
                SaveOrRestoreValues(true);
                m_LeftDisplacement = CountNewDisplacement();
                MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(4906);
            }
        }
        //显示排水量
        string _sDis = m_LeftDisplacement.ToString() + "/";
        // This label shows m_LeftDisplacement, while InitShow used GetCurrentShipDis(true)
        // directly. With no changes the two agree, because CountNewDisplacement adds a zero delta.
        _sDis += Wars_Values.ShipInfo(m_CurShipInfo.shipClass).shipData[0].maxDisplace.ToString();
        m_DisplacementText.text = _sDis;

        //计算花费并显示花费
        m_ChangeCostText.text = CountChangeCost().ToString();
        //显示所有改动的值
        for(int i=0;i<6;i++)
        {
            UpdateATextShow(i);
        }
    }
    /// <summary>
    /// 保存还原改变的值到数组中
    /// </summary>
    void SaveOrRestoreValues(bool isRestore)
    {
        // Called with false at the start of every Update to save, and with true only from
        // UpdateDataAndShow to restore.
        if(!isRestore)
        {
            //保存数值
            for (int i = 0; i < m_CurValues.Length; i++)
            {
                m_lastValues[i] = m_CurValues[i];
            }
        }
        else
        {
            //还原数值
            for (int i = 0; i < m_CurValues.Length; i++)
            {
                m_CurValues[i] = m_lastValues[i];
            }
        }

    }
    /// <summary>
    /// 计算改变后的排水量
    /// </summary>
    /// <returns></returns>
    int CountNewDisplacement()
    {
        int result = 0;
        for (int i = 0; i < 6; i++)
        {
            // Belt slots use the class's belt weight per unit and deck slots its deck weight. For
            // example, with a belt weight of 5, raising belt F from 100 to 120 adds 20 × 5 = 100.
            int _armorWeight = (i < 3) ? m_CurShipObjectData.shipData[0].armorWeightBelt : m_CurShipObjectData.shipData[0].armorWeightDeck;
            result += ((int)m_CurValues[i] - (int)m_SettedValues[i]) * _armorWeight;
        }
        // The delta is added to GetCurrentShipDis(true), not to m_CurShipInfo.displacement. The
        // result is current displacement plus the weight of all unapplied changes.
        return Singleton<CommonFunc>.Instance.GetCurrentShipDis(true) + result;
    }
    /// <summary>
    /// 更改后所花费的钱
    /// </summary>
    /// <returns></returns>
    int CountChangeCost()
    {
        int result = 0;
        for(int i=0;i<6;i++)
        {
            int _curValue = (int)m_CurValues[i];
            int _settedValue = (int)m_SettedValues[i];
            int _value = _curValue - _settedValue;
            //增加的费用
            int _perCost = ((i < 3) ? ((_value>=0)?m_CurShipObjectData.shipData[0].armorCostBelt : m_CurShipObjectData.shipData[0].armorSellBelt) :
                (_value >= 0) ? m_CurShipObjectData.shipData[0].armorCostDeck : m_CurShipObjectData.shipData[0].armorSellDeck);
            // Decreases give negative terms, so the total can be negative when more armor is
            // removed than added.
            result += _value * _perCost;
        }
        return result;
    }
    /// <summary>
    /// 重置数值
    /// </summary>
    void ResetArmorValues()
    {
        // Copies the baseline back into the working values. It does not touch displacement, cost
        // or labels.
        for (int i = 0; i < 6; i++)
        {
            m_CurValues[i] = m_SettedValues[i];
        }
    }

    #endregion
    #region 特效表现
    //一共有八个界面显示的框框
    /// <summary>
    /// 根据船的按钮显示对应的Line,isEnter如果是true则显示,反正隐藏
    /// </summary>
    void ShowBeltAndDeckLines(int buttonIndex,bool isEnter)
    {
        // Cases 0 to 5 toggle one frame each. Case 6 toggles frames 0 to 2 and case 7 toggles
        // frames 3 to 5, matching the slots those group buttons change.
        switch(buttonIndex)
        {
            case 0:
                Lines[0].SetActive(isEnter);
                break;
            case 1:
                Lines[1].SetActive(isEnter);
                break;
            case 2:
                Lines[2].SetActive(isEnter);
                break;
            case 3:
                Lines[3].SetActive(isEnter);
                break;
            case 4:
                Lines[4].SetActive(isEnter);
                break;
            case 5:
                Lines[5].SetActive(isEnter);
                break;
            case 6:
                Lines[0].SetActive(isEnter);
                Lines[1].SetActive(isEnter);
                Lines[2].SetActive(isEnter);
                break;
            case 7:
                Lines[3].SetActive(isEnter);
                Lines[4].SetActive(isEnter);
                Lines[5].SetActive(isEnter);
                break;
        }
    }
    /// <summary>
    /// 初始化显示框
    /// </summary>
    void InitLines()
    {
        // Hides every frame and resets the remembered index to 0. The next enter then hides frame
        // 0 first, which is harmless since all frames are already hidden.
        LastButtonIndex = 0;
        for (int j = 0; j < Lines.Length; j++)
        {
            Lines[j].SetActive(false);
        }
    }
    /// <summary>
    /// 向右按钮进入按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnEnterAddBtn(GameObject obj)
    {
        
		if (null != SourceManager3.ins) {
			SourceManager3.ins.Play2DSound ("UI_Armor_bonus");
		}

        // Ignored while a release is pending. The sound still plays on every enter.
        if (!m_IsExitBtn)
        {
            //按下的右边按钮
            m_CurSelectBtnObj = obj;
            m_IsEnterBtn = true;
            m_IsPressAddBtn = true;
            DebugHandler.Log("进入Add:" + UIContext.Get<int>(obj));
            // Hides the previous highlight before lighting this button's slot or group, so only
            // one highlight is visible at a time.
            ShowBeltAndDeckLines(LastButtonIndex, false);
            ShowBeltAndDeckLines(UIContext.Get<int>(obj), true);

            LastButtonIndex = UIContext.Get<int>(obj);

        }
    }
    /// <summary>
    /// 向右按钮退出按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnExitAddBtn(GameObject obj)
    {
        // Marks the release so the next Update decides between a tap step and an already-finished
        // hold, then hides this button's highlight.
        if (!m_IsExitBtn)
        {
            DebugHandler.Log("退出Add:" + UIContext.Get<int>(obj));
            m_IsExitBtn = true;
            ShowBeltAndDeckLines(UIContext.Get<int>(obj), false);
        }
    }
    /// <summary>
    /// 向左按钮进入按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnEnterMinusBtn(GameObject obj)
    {

		if (null != SourceManager3.ins) {
			SourceManager3.ins.Play2DSound ("UI_Armor_reduction");
		}

        // Same selection steps as OnEnterAddBtn, but with m_IsPressAddBtn cleared so Update
        // subtracts.
        if (!m_IsExitBtn)
        {
            m_CurSelectBtnObj = obj;
            m_IsEnterBtn = true;
            m_IsPressAddBtn = false;
            DebugHandler.Log("进入Minus:" + UIContext.Get<int>(obj));
            ShowBeltAndDeckLines(LastButtonIndex, false);
            ShowBeltAndDeckLines(UIContext.Get<int>(obj), true);

            LastButtonIndex = UIContext.Get<int>(obj);
        }
    }
    /// <summary>
    /// 向左按钮退出按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnExitMinusBtn(GameObject obj)
    {
        // Marks the release for Update but leaves the highlight shown. The next enter hides it
        // through LastButtonIndex.
        if (!m_IsExitBtn)
        {
            m_IsExitBtn = true;
            DebugHandler.Log("退出Minus:" + UIContext.Get<int>(obj));
        }
    }
    /// <summary>
    /// Performs the same reset as ResetBtnsState after a 0.15 s wait.
    /// </summary>
    IEnumerator DelayResetBtnsState()
    {
        yield return new WaitForSeconds(0.15f);
        //重置按键状态
        m_IsEnterBtn = false;
        m_IsExitBtn = false;
        m_TimeCounter = 0;
        m_CurSelectBtnObj = null;
    }
    private void ResetBtnsState()
    {
        //重置按键状态
        m_IsEnterBtn = false;
        m_IsExitBtn = false;
        m_TimeCounter = 0;
        m_CurSelectBtnObj = null;

    }
    #endregion
    void OnDestroy()
    {
        // Unsubscribing here keeps the EventClass listeners and button handlers from pointing at a
        // destroyed panel.
        RemoveDelegate();
    }

    #region 快速购买金币和银币接口
    void OnClickFastGoldBtn(GameObject obj)
    {
        // Passes this panel to the store's FastBuyGold with false.
        UIManager.ins.GetCompByName<GameStorePanel>("GameStorePanel").FastBuyGold(this, false);
    }
    void OnClickFastSilverBtn(GameObject obj)
    {
    }
    #endregion


    #region PC端按键设计
    void OnKeyEventOnPC()
    {
        // Keyboard control exists only on PC platforms. It is disabled while the message box root
        // is active, so keys do not edit armor behind a dialog.
        if (!GameSetting.ins.IsPCPlatform)
        {
            return;
        }
        if (MessageBox.ins.m_RootObj.activeSelf)
        {
            return;
        }
        //减少贴片装甲
        if (Input.GetKeyDown(KeyCode.E))
        {
            this.OnEnterMinusBtn(this.m_MinusBtnObjs[0]);
        }
        if (Input.GetKeyUp(KeyCode.E))
        {
            this.OnExitMinusBtn(this.m_MinusBtnObjs[0]);
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            this.OnEnterMinusBtn(this.m_MinusBtnObjs[1]);
        }
        if (Input.GetKeyUp(KeyCode.D))
        {
            this.OnExitMinusBtn(this.m_MinusBtnObjs[1]);
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            this.OnEnterMinusBtn(this.m_MinusBtnObjs[2]);
        }
        if (Input.GetKeyUp(KeyCode.C))
        {
            this.OnExitMinusBtn(this.m_MinusBtnObjs[2]);
        }
        if (Input.GetKeyDown(KeyCode.Q))
        {
            this.OnEnterMinusBtn(this.m_MinusBtnObjs[3]);
        }
        if (Input.GetKeyUp(KeyCode.Q))
        {
            this.OnExitMinusBtn(this.m_MinusBtnObjs[3]);
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            this.OnEnterMinusBtn(this.m_MinusBtnObjs[4]);
        }
        if (Input.GetKeyUp(KeyCode.A))
        {
            this.OnExitMinusBtn(this.m_MinusBtnObjs[4]);
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            this.OnEnterMinusBtn(this.m_MinusBtnObjs[5]);
        }
        if (Input.GetKeyUp(KeyCode.Z))
        {
            this.OnExitMinusBtn(this.m_MinusBtnObjs[5]);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            this.OnEnterMinusBtn(this.m_MinusBtnObjs[6]);
        }
        if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            this.OnExitMinusBtn(this.m_MinusBtnObjs[6]);
        }
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            this.OnEnterMinusBtn(this.m_MinusBtnObjs[7]);
        }
        if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            this.OnExitMinusBtn(this.m_MinusBtnObjs[7]);
        }

        //增加贴片装甲
        if (Input.GetKeyDown(KeyCode.R))
        {
            this.OnEnterAddBtn(this.m_AddBtnObjs[0]);
        }
        if (Input.GetKeyUp(KeyCode.R))
        {
            this.OnExitAddBtn(this.m_AddBtnObjs[0]);
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            this.OnEnterAddBtn(this.m_AddBtnObjs[1]);
        }
        if (Input.GetKeyUp(KeyCode.F))
        {
            this.OnExitAddBtn(this.m_AddBtnObjs[1]);
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            this.OnEnterAddBtn(this.m_AddBtnObjs[2]);
        }
        if (Input.GetKeyUp(KeyCode.V))
        {
            this.OnExitAddBtn(this.m_AddBtnObjs[2]);
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            this.OnEnterAddBtn(this.m_AddBtnObjs[3]);
        }
        if (Input.GetKeyUp(KeyCode.W))
        {
            this.OnExitAddBtn(this.m_AddBtnObjs[3]);
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            this.OnEnterAddBtn(this.m_AddBtnObjs[4]);
        }
        if (Input.GetKeyUp(KeyCode.S))
        {
            this.OnExitAddBtn(this.m_AddBtnObjs[4]);
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            this.OnEnterAddBtn(this.m_AddBtnObjs[5]);
        }
        if (Input.GetKeyUp(KeyCode.X))
        {
            this.OnExitAddBtn(this.m_AddBtnObjs[5]);
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            this.OnEnterAddBtn(this.m_AddBtnObjs[6]);
        }
        if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            this.OnExitAddBtn(this.m_AddBtnObjs[6]);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            this.OnEnterAddBtn(this.m_AddBtnObjs[7]);
        }
        if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            this.OnExitAddBtn(this.m_AddBtnObjs[7]);
        }
        // Backspace and Return go through the same checks as the reset and apply buttons, with a
        // null sender.
        if (Input.GetKeyDown(KeyCode.Backspace))
        {
            this.OnClickReset(null);
        }
        if (Input.GetKeyDown(KeyCode.Return))
        {
            this.OnClickUpdateSet(null);
        }
    }
    #endregion

    /// <summary>
    /// Holds a dock and ship id, both -1 until set, with the six armor thicknesses in the same
    /// units as the request values. It is used only as the parameter type of ApplyArmorData.
    /// </summary>
    public class ARMORBUFFER
    {
        public int dock = -1;
        public int shipID = -1;

        public int deckArmorF;
        public int deckArmorM;
        public int deckArmorR;

        public int beltArmorF;
        public int beltArmorM;
        public int beltArmorR;
    }
    Color MWhiteColor = new Color(1.0f, 1.0f, 1.0f);
    /// <summary>
    /// Yellow marks a value raised above its baseline and green one lowered below it. These are set
    /// in UpdateATextShow.
    /// </summary>
    Color MYellowColor = new Color(1.0f, 0.992f, 0.176f);
    Color MGreenColor = new Color(0.0f, 1.0f, 0.0f);
}
