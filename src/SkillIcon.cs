/*
 * A skill button for the UI that is loaded from a prefab under a parent, which also runs the local
 * cooldown display. Its sibling index at creation picks the PC shortcut key (Z, X, C or V).
 * Pointer events set flags that Update reads each frame: a short release inside the button calls
 * ClickSkill, which checks the skill's trigger from SkillSystem and sends a use request to the
 * server, and a long hold opens the tooltip. The countdown starts only through ShowPlay or
 * ReSetTime, which fire from the subscribed event and from OnEnable. Update then counts the
 * countdown down to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using NFLCfg;

public class SkillIcon : MonoBehaviour
{
    /// <summary>
    /// Resources path of the prefab that CreateIcon instantiates.
    /// </summary>
    const string Path = "Prefabs/SkillPrefab/SkillIcon";
    public WarsSkillCfg Skill;
    public RawImage Icon;
    public Image TimeLeftBg;
    public Text CDTime;
    private float m_CDLeftTime;
    private float PressTime;
    /// <summary>
    /// Update adds to PressTime and compares it against this value, in seconds.
    /// </summary>
    private float LongPressTime = 1f;
    /// <summary>
    /// IsDown is set by ClickSkillDown and cleared on release or once the tooltip opens. IsInBtn
    /// follows the pointer. IsShowTimeLeftBg turns on the countdown in Update.
    /// </summary>
    private bool IsDown, IsInBtn, IsShowTimeLeftBg;
    public SkillPhase SkillPhaseState = SkillPhase.CanPlay;
    /// <summary>
    /// 技能信息类（技能类型反射创建个实体类）
    /// </summary>
    public SkillTrigger SkillInfo
    {
        get;
        private set;
    }
    /// <summary>
    /// Bound in OnKeyEventOnPC: 0 to 3 select Z, X, C or V, and the default -1 or any higher index
    /// binds no key.
    /// </summary>
    public int m_ChildIndex = -1;
    /// <summary>
    /// 本地技能剩余时间
    /// </summary>
    public float CDLeftTime
    {
        get { return this.m_CDLeftTime; }
    }
    void Awake()
    {
        // The overlay object stays active but starts with a fill of 0, so it shows nothing until a
        // countdown begins.
        TimeLeftBg.gameObject.SetActive(true);
        TimeLeftBg.fillAmount = 0;
        // The handler restarts the countdown. It is removed in OnDestroy, so the event does not
        // keep calling a destroyed icon.
        MesgerEvent.AddEvent(MesgerEvent.EventEnum.ClickSelectClearID, WreckShip);
    }

    void WreckShip()
    {
        ReSetTime();
    }

    void OnDestroy()
    {
        MesgerEvent.RemoveEvent(MesgerEvent.EventEnum.ClickSelectClearID, WreckShip);
    }
    /// <summary>
    /// 鼠标按下
    /// </summary>
    /// <param name="Obj"></param>
    public void ClickSkillDown(GameObject Obj)
    {
        IsDown = true;
    }
    public void ClickSkillUp(GameObject Obj)
    {
        // A press counts as a click only if released inside the button before the one-second
        // long-press threshold (LongPressTime); a longer hold shows the tooltip instead.
        if (PressTime < LongPressTime && IsInBtn)
            ClickSkill();
        // Any release hides an open tooltip, including one opened by a long hold.
        if (TipPanel.Instance.gameObject.activeSelf)
            TipPanel.Instance.SetVisible(false);
        PressTime = 0;
        IsDown = false;
    }
    /// <summary>
    /// 鼠标进入并停留
    /// </summary>
    /// <param name="Obj"></param>
    public void ClickSkillEnter(GameObject Obj)
    {
        IsInBtn = true;

    }

    /// <summary>
    /// 鼠标退出
    /// </summary>
    /// <param name="Obj"></param>
    public void ClickSkillExit(GameObject Obj)
    {
        IsInBtn = false;
    }

    //创建一个技能图标
    public static SkillIcon CreateIcon(int SkillID,Transform Parent)
    {
        GameObject g = Instantiate(Resources.Load(Path)) as GameObject;
        SkillIcon skill = g.GetComponent<SkillIcon>();
        g.transform.SetParent(Parent);
        g.transform.localScale = Vector3.one;
        // Moving the icon last before reading its index makes the index equal the number of
        // earlier siblings. For example, the third icon under an empty parent gets 2, which is key
        // C.
        g.transform.SetAsLastSibling();
        skill.m_ChildIndex = g.transform.GetSiblingIndex();
        skill.SetInfo(SkillID);
        return skill;
    }

    //设置可用技能
    public void SetInfo(int SkillID)
    {
        CDTime.text = string.Empty;
        // Looks up the skill's config by id. The icon texture is then loaded by the config's Icon
        // name.
        Skill = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsSkillCfg>(CfgType.WarsSkill, SkillID);
        Icon.texture = Wars_Values.ab_handler.LoadObject(LoadAssetType.icons, Skill.Icon, false) as Texture;
    }

    public void ClickSkill()
    {
        // The trigger is fetched again on each click, keyed by the local player's seat.
        // SkillSystem creates it on first request.
        SkillInfo = SkillSystem.Ins.GetSkill(NFLSceneManager.player.seatID, Skill.ID);
        if (SkillInfo == null)
        {
            Debug.LogError("this Skill  Is NULL");
            return;
        }
        if (NFLSceneManager.player.sunk)
            return;
        // A skill still on cooldown shows an error text from the strings table instead of sending.
        if (SkillInfo.IsCD())
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(Wars_Values.stringsDic[15021]);
            return;
        }
        // Past this point, the request is sent only when the player is the observer and the
        // trigger says it can play. Sending does not start the local countdown.
        if (NFLSceneManager.player != NFLSceneManager.observer)
            return;
        if (!SkillInfo.IsCanPlay())
            return;
        MsgClass.Req_UseSkill req = new MsgClass.Req_UseSkill();
        req.seatID = NFLSceneManager.player.seatID;
        req.skillID = SkillInfo.SkillInfo.ID;
        NetManager.Send(req, CToSEventCode.CL_UseSkill, null);
    }

    public void ShowPlay(SkillTrigger SkillInfo)
    {
        IsShowTimeLeftBg = true;
        // Replaces the stored trigger with the one passed in, so later resets and labels use it.
        this.SkillInfo = SkillInfo;
        m_CDLeftTime = SkillInfo.SkillCDTime;
        ShowLeftTime(m_CDLeftTime);
    }
    public void ReSetTime()
    {
        if (SkillInfo != null)
        {
            IsShowTimeLeftBg = true;
            m_CDLeftTime = SkillInfo.SkillCDTime;
            ShowLeftTime(m_CDLeftTime);
        }
    }
    //显示技能读秒
    void ShowLeftTime(float TimeLeft)
    {
        // Truncates to whole seconds. A trigger time of 7.8 starts the countdown at 7, so the
        // first fill is 7 divided by the full duration.
        m_CDLeftTime = (int)TimeLeft;
        CDTime.text = ((int)TimeLeft).ToString();
    }
    protected void OnEnable()
    {
        if(SkillInfo != null)
        ReSetTime();
    }
    public void SetNullCDTime()
    {

        TimeLeftBg.fillAmount = 0;
        CDTime.text = string.Empty;
    }
    /// <summary>
    /// 显示倒计时
    /// </summary>
    void Update()
    {
        if (IsShowTimeLeftBg)
        {
            // Fill is the remaining time over SetupTime plus SkillCD. For example, 6 seconds left
            // of 4 + 8 gives 0.5.
            TimeLeftBg.fillAmount = m_CDLeftTime / (Skill.SetupTime + Skill.SkillCD);
            m_CDLeftTime -= Time.deltaTime;
            // The label shows the trigger's SkillCDTime truncated, not the local m_CDLeftTime
            // being counted down.
            CDTime.text = ((int)SkillInfo.SkillCDTime).ToString();
            if (m_CDLeftTime <= 0)
            {
                SetNullCDTime();
                IsShowTimeLeftBg = false;
            }
        }
        if (IsDown)
        {
            // After the threshold the tooltip opens once and IsDown is cleared. PressTime stays
            // above the threshold, so the coming release is not treated as a click and resets it.
            if (PressTime > LongPressTime)
            {
                TipPanel.Instance.SetItemInfo(Skill, transform.GetComponent<RectTransform>());
                IsDown = false;
            }
            else
                PressTime += Time.deltaTime;
        }
        OnKeyEventOnPC();
    }

    void OnKeyEventOnPC()
    {
        // Shortcuts work only on PC, and not while the message box or the chat panel is open.
        if (!GameSetting.ins.IsPCPlatform)
            return;
        if (MessageBox.ins.m_RootObj.activeSelf)
            return;
        if (UIManager.ins.GetCompByName<SendMsgPanel2>("SendMsgPanel2").gameObject.activeSelf)
            return;

        if (m_ChildIndex == 0)
        {
            if (Input.GetKeyDown(KeyCode.Z))
                ClickSkill();
        }
        else if (m_ChildIndex == 1)
        {
            if (Input.GetKeyDown(KeyCode.X))
                ClickSkill();
        }
        else if (m_ChildIndex == 2)
        {
            if (Input.GetKeyDown(KeyCode.C))
                ClickSkill();
        }
        else if (m_ChildIndex == 3)
        {
            if (Input.GetKeyDown(KeyCode.V))
                ClickSkill();
        }
    }
}
