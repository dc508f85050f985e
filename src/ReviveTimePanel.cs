/*
 * Runs the countdown panel shown while the player waits to respawn or to deploy into battle.
 * SetReviveTime first moves the view back to the ship map and then picks deploy mode (button and
 * progress slider) or plain revive mode. It also registers a per-second alarm clock with
 * TimeSystem. Each tick redraws two digit sprites, while Update fills the slider from elapsed
 * frame time. Time-up or the deploy button lets the minimap deploy, opens the ship map and closes
 * the panel. _clockID is shared by all paths: -1 means no clock is registered, and closing, the
 * removal callback and OnDestroy each reset it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using MsgClass;

/// <summary>
/// 复活倒计时、战舰进入倒计时面板
/// </summary>
public class ReviveTimePanel : MonoBehaviour
{
    /// <summary>
    /// 时间剩余无
    /// </summary>
    public const int ReviveTimeMag = 2144;

    /// <summary>
    /// 视图交互
    /// </summary>
    public Image DigitTens;
    public Image DigitOnes;
    public Text ReviveTimeText;
    public GameObject ClockBg1;
    public GameObject ClockBg2;
    public GameObject Bg;
    /// <summary>
    /// Indexed by a single decimal digit, so it needs ten sprites for 0 through 9.
    /// </summary>
    public List<Sprite> NumberList;
    /// <summary>
    /// Total countdown length captured from the first tick in deploy mode; it is the denominator
    /// for the slider.
    /// </summary>
    private double reSpawnTime;
    /// <summary>
    /// 倒计时进度条
    /// </summary>
    public Slider slider;
    /// <summary>
    /// 轮到自己，进入战场
    /// </summary>
    public GameObject DeployBtn;
    /// <summary>
    /// 计时器，默认用倒计时
    /// </summary>
    private int _clockID = -1;

    /// <summary>
    /// 不设置倒计时时，给显示用
    /// </summary>
    private bool isFirst = true;

    private MinimapPanel minimapPanel;
    /// <summary>
    /// Seconds of frame time since the first tick, used to fill the slider.
    /// </summary>
    private float timer = 0;

    /// <summary>
    /// A second call leaves the clock alone because _clockID is already -1 after the first.
    /// </summary>
    public void CloseReviveUI()
    {
        this.gameObject.SetActive(false);

        //删除倒数计时器
        if (MonoSingleton<TimeSystem>.Instance != null && _clockID >= 0)
        {
            MonoSingleton<TimeSystem>.Instance.RemoveAlarmClock(_clockID);
            _clockID = -1;
        }
    }

    /// <summary>
    /// 转而去看视野图
    /// </summary>
    public void SetReviveTime(double timeStamp)
    {
        if (UIManager.ins != null)
        {
            // Re-fetched on every call, so later callbacks use the panel current at the last
            // SetReviveTime.
            minimapPanel = UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel");
        }
        if (UIManager.ins != null && UIManager.ins.GetCompByName<MapOpenBtnCtrl>("MapBtn") != null)
        {
            // On the ship map, an open minimap is closed. Otherwise the aircraft panel is switched
            // back to viewing the ship and hidden.
            if (Wars_Values.currentMapType == MapType.ShipMap)
            {
                if (minimapPanel != null && minimapPanel.GetMapOpenState() == true)
                {
                    UIManager.ins.GetCompByName<MapOpenBtnCtrl>("MapBtn").CloseShipMap();
                }
            }
            else
            {
                UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel").GotoPlaneMap();
                UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel").SetVisible(false);
                UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel").ResetToLookShip();
            }
        }
        if (minimapPanel != null)
            minimapPanel.ReBornTimeStamp = timeStamp;
        if (minimapPanel != null)
            minimapPanel.isAllowDeploy = false;
        this.gameObject.SetActive(true);
        // Deploy mode sets isFirst so the first tick records the full duration and Update waits
        // until then. Revive mode clears isFirst, so Update runs at once with the slider hidden
        // and keeps timer at 0.
        if (Wars_Values.CombatData.IsNeedDisploy == 1)
        {//已经进入战场但是没有出生，需要显示部署按钮
            DeployBtn.gameObject.SetActive(true);
            slider.gameObject.SetActive(true);
            ClockBg1.SetActive(false);
            ClockBg2.SetActive(true);
            Bg.SetActive(true);
            isFirst = true;
            //隐藏地图上标记和家
            if (UIManager.ins != null && UIManager.ins.GetCompByName<MapOpenBtnCtrl>("MapBtn") != null)
            {
                UIManager.ins.GetCompByName<MapOpenBtnCtrl>("MapBtn").HideSomeUIElements(true);
            }
        }
        else
        {
            DeployBtn.gameObject.SetActive(false);
            slider.gameObject.SetActive(false);
            ClockBg1.SetActive(true);
            ClockBg2.SetActive(false);
            Bg.SetActive(true);
            isFirst = false;
        }
        TimeSystem.AlarmClock clock = new TimeSystem.AlarmClock();
        clock.AlarmTime = timeStamp;
        clock.TickType = TimeSystem.AlarmClock.AlarmTickType.BySec;
        clock.TickCallback = _tickCallBack;
        clock.TimeUpCallback = _alarmCallBack;
        clock.RemoveAlarmCallback = _removeClockCallBack;
        // The returned id is kept so the clock can be removed later by CloseReviveUI or OnDestroy.
        _clockID = MonoSingleton<TimeSystem>.Instance.AddAlarmClock(ref clock);
    }

    private void _tickCallBack(double timeLeft, object extraArg)
    {
        // Only the first tick after entering deploy mode takes timeLeft as the full length and
        // restarts the slider timer.
        if (isFirst)
        {
            reSpawnTime = timeLeft;
            isFirst = false;
            timer = 0;
            if (minimapPanel != null)
            {
                minimapPanel.RemainTime = reSpawnTime;
            }
        }
        int number = 0;
        // Two sprites can only show values below 100. For 47.6 seconds, tens is (int)4.76 = 4 and
        // ones is (int)(47.6 % 10) = 7; the countdown sound plays on each such tick.
        if (timeLeft < 100)
        {
            number = (int)(timeLeft / 10);
            DigitTens.sprite = NumberList[number];

            number = (int)(timeLeft % 10);
            DigitOnes.sprite = NumberList[number];
            if (SourceManager3.ins != null)
            {
                SourceManager3.ins.Play2DSound("Countdown");
            }
        }
        if (slider.gameObject.activeSelf)
        {

        }
    }
    private void Update()
    {
        if (isFirst) return;

        if (slider.gameObject.activeSelf)
        {

            timer += Time.deltaTime;
            if (timer <= reSpawnTime)
            {
                // Five seconds into a 20-second wait gives 0.25. Once timer passes reSpawnTime the
                // slider stops changing.
                slider.value = timer / (float)reSpawnTime;
            }
        }
        else
        {
            timer = 0;
        }
    }

    /// <summary>
    /// Time-up redraws the digits one last time. In deploy mode it then does the same as the deploy
    /// button; in every case it closes the panel.
    /// </summary>
    private void _alarmCallBack(double timeLeft, object extraArg)
    {
        int number = 0;

        if (timeLeft < 100)
        {
            number = (int)(timeLeft / 10);
            DigitTens.sprite = NumberList[number];
            number = (int)(timeLeft % 10);
            DigitOnes.sprite = NumberList[number];
        }
        if (Wars_Values.CombatData.IsNeedDisploy == 1)
        {//战斗开始一次倒计时出生时
            if (BattleCamera._ins != null)
            {
                BattleCamera._ins.HideCutShipPanel();
            }
            if (minimapPanel != null)
                minimapPanel.isAllowDeploy = true;
            if (UIManager.ins != null && UIManager.ins.GetCompByName<MapOpenBtnCtrl>("MapBtn") != null)
            {
                UIManager.ins.GetCompByName<MapOpenBtnCtrl>("MapBtn").OpenShipMap();
            }
        }
        CloseReviveUI();
    }

    /// <summary>
    /// 倒计时原因
    /// 1、时间到了，复活计时到了
    /// 2、外部删除，战舰死亡转去看飞机
    /// </summary>
    /// <param name="id"></param>
    private void _removeClockCallBack(int id)
    {
        // Only a matching id is cleared, so removal of some other clock does not drop the one this
        // panel holds.
        if (_clockID == id)
        {
            _clockID = -1;
        }
    }

    void Awake()
    {
        string txt;
        // The label keeps its scene text when the string table has no entry for this key.
        if (Wars_Values.stringsDic.TryGetValue(ReviveTimeMag, out txt))
        {
            ReviveTimeText.text = txt;
        }

        UGUIListener.Get(DeployBtn).onClick = OnChoiceDeployPointClickEvent;
    }
	/// <summary>
	/// Removes a still-running clock so its callbacks cannot reach this destroyed panel, and
	/// unhooks the button.
	/// </summary>
	void OnDestroy () 
    {
        //离开当前界面
        if (_clockID >= 0 && MonoSingleton<TimeSystem>.Instance != null)
        {
            MonoSingleton<TimeSystem>.Instance.RemoveAlarmClock(_clockID);
            _clockID = -1;
        }
        UGUIListener.Get(DeployBtn).onClick = null;
	}

    /// <summary>
    /// 点击出生进入战场
    /// </summary>
    /// <param name="obj"></param>
    private void OnChoiceDeployPointClickEvent(GameObject obj)
    {
        // Lets the player deploy before the countdown ends, with the same steps as the deploy-mode
        // time-up path.
        if (BattleCamera._ins != null)
        {
            BattleCamera._ins.HideCutShipPanel();
        }

        if (minimapPanel != null)
            minimapPanel.isAllowDeploy = true;

        if (UIManager.ins != null && UIManager.ins.GetCompByName<MapOpenBtnCtrl>("MapBtn") != null)
        {
            UIManager.ins.GetCompByName<MapOpenBtnCtrl>("MapBtn").OpenShipMap();
        }
        CloseReviveUI();
        this.gameObject.SetActive(false);
    }

}
