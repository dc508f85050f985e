/*
 * Guide step whose target is known only at run time. It activates, waits in a coroutine until the
 * tasks panel's reward button is ready, then points TargetUI and TargetButton at that button and
 * runs the normal GuideBase flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MissionGuide : GuideBase
{
    //指引者開始
    public override void StartGuide(GuidePlayManager mgr)
    {
        this.gameObject.SetActive(true);
        StartCoroutine(_startGuide(mgr));
    }

    public override void EndGuide()
    {
        base.EndGuide();
    }

    private IEnumerator _startGuide(GuidePlayManager mgr)
    {
        // 等待每日任務面板做好按鈕狀態準備
        TasksPanel panel = UIManager.ins.GetCompByName<TasksPanel>("TasksPanel");

        yield return StartCoroutine(panel.WaitRewardReady());
        TargetUI = panel.GetRewardBut().transform as RectTransform;
        TargetButton = TargetUI;
        base.StartGuide(mgr);
    }
}
