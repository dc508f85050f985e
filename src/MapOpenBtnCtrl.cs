/*
 * Toggles the battle map from a button click or the M key on PC. Opening hides the combat HUD,
 * turns fog off, shows backPrmopt and sets Wars_Values.isInMap; closing reverses these steps. Ship
 * and plane maps also drive the minimap and aircraft panels. Wars_Values.isInMap decides whether a
 * click opens or closes the map. The operation-mode object hidden on open is kept in
 * TargetShipOperateType so it can be shown again on close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapOpenBtnCtrl : MonoBehaviour
{
    public Camera mainCamera;
    // 表示地图打开状态
    public GameObject backPrmopt;
    public GameObject CtrlUI;
    public GameObject GunAimer;
    //操作模式一
    public GameObject ShipOperateType0;
    //操作模式二
    public GameObject ShipOperateType1;
    //操作模式三
    public GameObject ShipOperateType2;
    /// <summary>
    /// The operation-mode object to show again on close. It is set when the HUD is hidden and
    /// replaced by BattleSettingPanel's change event, so a mode switched while the map is open is
    /// the one restored.
    /// </summary>
    private GameObject TargetShipOperateType;

    public GameObject TurningIndicator;
    public GameObject SpeedControl;
    public GameObject Crosshair_Main;
    public GameObject TargetingSystem;
    public GameObject FlashRed;
    public GameObject BattleMapMask;

    private void Awake()
    {
        backPrmopt.SetActive(false);
        // The button listens for clicks on its own GameObject.
        UGUIListener.Get(gameObject).onClick = this.OnOpenMapBtnClickEvent;
    }

    private void Start()
    {
        if (UIManager.ins != null && UIManager.ins.GetCompByName<BattleSettingPanel>("BattleSettingPanel") != null)
        {
            // This assignment replaces any handler the panel already had; OnDestroy clears it.
            UIManager.ins.GetCompByName<BattleSettingPanel>("BattleSettingPanel").operateTypeChangeEvent = this.OnOperateTypeChangeEvent;
        }
    }

    private void OnDestroy()
    {
        UGUIListener.Get(gameObject).onClick = null;
        if (UIManager.ins != null && UIManager.ins.GetCompByName<BattleSettingPanel>("BattleSettingPanel") != null)
        {
            UIManager.ins.GetCompByName<BattleSettingPanel>("BattleSettingPanel").operateTypeChangeEvent = null;
        }
    }

    private void OnOperateTypeChangeEvent(GameObject obj)
    {
        TargetShipOperateType = obj;
    }

    /// <summary>
    /// obj is not used, which lets OnKeyEventOnPC call this with null.
    /// </summary>
    private void OnOpenMapBtnClickEvent(GameObject obj)
    {
        if (!Wars_Values.isInMap)
        {
            // Map types other than Ship and Plane only toggle TargetingSystem.
            if (Wars_Values.currentMapType == BattleMapType.Ship)
            {
                OpenShipMap();
            }
            else if (Wars_Values.currentMapType == BattleMapType.Plane)
            {
                OpenMap();
                UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel").GotoPlaneMap(true);
            }

            this.TargetingSystem.SetActive(false);
        }
        else
        {
            // Closing is refused while CombatData.IsNeedDisploy is 1, and the map stays open.
            if (Wars_Values.CombatData.IsNeedDisploy == 1)
                return;

            if (Wars_Values.currentMapType == BattleMapType.Ship)
            {
                CloseShipMap();
                UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel").GotoPlaneMap(false);
                UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel").SetVisible(false);
            }
            else if (Wars_Values.currentMapType == BattleMapType.Plane)
            {
                // CloseMap with Plane skips HideSomeUIElements(false), so the ship HUD hidden by
                // OpenMap stays hidden and the aircraft panel is brought back instead.
                CloseMap(BattleMapType.Plane);
                UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel").SetVisible(true);
                UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel").GotoPlaneMap(false);
                UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel").FromMapToAircraft();
            }

            this.TargetingSystem.SetActive(true);
        }
    }

    /// <summary>
    /// 打开地图面板
    /// </summary>
    public void OpenShipMap()
    {
        if (UIManager.ins != null)
        {
            UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel").SetVisible(true);
        }
        OpenMap();

        this.TargetingSystem.SetActive(false);
    }

    /// <summary>
    /// 打开地图
    /// </summary>
    private void OpenMap()
    {
        TelescopeControl.SetTelescopeZoom2();
        if (UIManager.ins != null && UIManager.ins.GetCompByName<CapturePointStatePanel>("CapturePointStatePanel") != null)
        {
            UIManager.ins.GetCompByName<CapturePointStatePanel>("CapturePointStatePanel").ShowCapturePanel(false);
        }
        HideSomeUIElements(true);
        backPrmopt.SetActive(true);
        // Fog is turned off while the map is shown and turned back on in CloseMap.
        RenderSettings.fog = false;
        Wars_Values.isInMap = true;
    }

    /// 关闭地图面板
    public void CloseShipMap(bool isOnlyCloseMinimapPanel = false)
    {
        // With isOnlyCloseMinimapPanel true, only the minimap panel is hidden; isInMap, fog and
        // the HUD stay in their map state.
        if (isOnlyCloseMinimapPanel)
        {
            if (UIManager.ins != null)
            {
                UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel").SetVisible(false);
            }
            return;
        }

        if (UIManager.ins != null)
        {
            UIManager.ins.GetCompByName<MinimapPanel>("MinimapPanel").SetVisible(false);
        }

        CloseMap(BattleMapType.Ship);
    }

    /// <summary>
    /// 关闭地图
    /// </summary>
    private void CloseMap(BattleMapType type)
    {
        if (UIManager.ins != null && UIManager.ins.GetCompByName<CapturePointStatePanel>("CapturePointStatePanel") != null)
        {
            UIManager.ins.GetCompByName<CapturePointStatePanel>("CapturePointStatePanel").ShowCapturePanel(true);
        }

        // Only the ship map restores the hidden HUD and the targeting system here.
        if (type == BattleMapType.Ship)
        {
            HideSomeUIElements(false);

            this.TargetingSystem.SetActive(true);
        }
        backPrmopt.SetActive(false);
        RenderSettings.fog = true;
        Wars_Values.isInMap = false;
    }

    public void DelayCloseBigMapanel()
    {
        // The coroutine is started by name, so the string must match the method below.
        StartCoroutine("DelayCloseMapPanel");
    }

    private IEnumerator DelayCloseMapPanel()
    {
        // WaitForSeconds uses scaled time, so a timeScale of zero holds the close back.
        yield return new WaitForSeconds(0.15f);
        CloseShipMap();
    }

    /// <summary>
    /// 打开或关闭地图时将打开过UI屏蔽（包括触摸板，武器图标，瞄准镜图标等）
    /// </summary>
    public void HideSomeUIElements(bool isHide)
    {
        // Hiding picks the operation-mode object from CommonFunc's current ShipOperateType:
        // SpeedBar maps to ShipOperateType0, RockingBar to ShipOperateType1 and Rudder to
        // ShipOperateType2.
        if (isHide)
        {
            TargetShipOperateType = null;
            CtrlUI.SetActive(false);
            GunAimer.SetActive(false);
            if (TargetShipOperateType == null)
            {
                if (Singleton<CommonFunc>.Instance.GetCurShipOperateType() == ShipOperateType.SpeedBar)
                {
                    TargetShipOperateType = ShipOperateType0;
                }
                else if (Singleton<CommonFunc>.Instance.GetCurShipOperateType() == ShipOperateType.RockingBar)
                {
                    TargetShipOperateType = ShipOperateType1;
                }
                else if (Singleton<CommonFunc>.Instance.GetCurShipOperateType() == ShipOperateType.Rudder)
                {
                    TargetShipOperateType = ShipOperateType2;
                }
            }
            TargetShipOperateType.SetActive(false);
            TurningIndicator.SetActive(false);
            SpeedControl.SetActive(false);
            Crosshair_Main.SetActive(false);
            FlashRed.SetActive(false);
            BattleMapMask.SetActive(false);
        }
        else
        {
            CtrlUI.SetActive(true);
            GunAimer.SetActive(true);
            // Restoring shows whichever mode object was remembered, which may be one set by
            // OnOperateTypeChangeEvent while the map was open.
            if (TargetShipOperateType != null)
            {
                TargetShipOperateType.SetActive(true);
            }
            TurningIndicator.SetActive(true);
            SpeedControl.SetActive(true);
            Crosshair_Main.SetActive(true);
            FlashRed.SetActive(true);
            BattleMapMask.SetActive(true);
        }
    }

    private void Update()
    {
        OnKeyEventOnPC();
    }

    private void OnKeyEventOnPC()
    {
        // M opens or closes the map only on PC, and only when no message box, chat panel or
        // aircraft selection view is open.
        if (!GameSetting.ins.IsPCPlatform)
        {
            return;
        }

        //如果正在对话中
        if (MessageBox.ins.m_RootObj.activeSelf)
        {
            return;
        }

        //如果聊天面板是开启的不响应
        if (UIManager.ins.GetCompByName<SendMsgPanel2>("SendMsgPanel2").gameObject.activeSelf)
        {
            return;
        }

        //如果处于载机界面的选机界面
        if (UIManager.ins.GetCompByName<BattleAircraftPanel>("BattleAircraftPanel").m_CenterObj.activeSelf)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            OnOpenMapBtnClickEvent(null);
        }
    }
}
