/*
 * UI progress bar for a skill's guide phase. CreateProcess builds it from a Resources prefab under
 * a parent, binds the skill and leaves it hidden. A caller then runs SetProcess as a coroutine: it
 * shows the bar and counts GuidTime down frame by frame, showing the remaining time as a fraction
 * of SetupTime. While the object exists, the ClickSelectClearID event hides the bar.
 */
using System.Collections;
using System.Collections.Generic;
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;//引用UI命名空间


/// <summary>
/// 技能引导进度条
/// </summary>
public class SKillGuidProcess : MonoBehaviour {

    private  const string Path = "Prefabs/SkillPrefab/GuidProcess";

    public Slider Process;

    public Text SkillName;

    public SkillTrigger Skillinfo;

    private float GuidTime;

    public static SKillGuidProcess CreateProcess(SkillTrigger Skill,Transform Parent) {
        // SetParent keeps the world pose by default, so local scale is reset to one afterwards.
        GameObject go = Instantiate(Resources.Load(Path)) as GameObject;
        SKillGuidProcess ProcessObj = go.GetComponent<SKillGuidProcess>();
        go.transform.SetParent(Parent);
        go.transform.localScale = Vector3.one;

        ProcessObj.SetInfo(Skill);
        go.SetActive(false);
        // For config type 6 skills on the local seat, the repair sound plays as soon as the bar is
        // created, not when it is shown.
        if (Skill.SkillInfo.Type == 6 && Skill.Setid == SYRITRASceneManager.player.seatID && SourceManager3.ins != null && SourceManager3.ins.Get2DSoundState("Abnormal_repair") == false)
            SourceManager3.ins.Play2DSound("Abnormal_repair");
        return ProcessObj;
    }

    public void SetInfo(SkillTrigger SkillInfo) {
        Skillinfo = SkillInfo;
        SkillName.text = SkillInfo.SkillInfo.SkillName;

    }

    private void Awake() {
        MesgerEvent.AddEvent(MesgerEvent.EventEnum.ClickSelectClearID, WreckShip);

    }

    private void OnDestroy() {
        MesgerEvent.RemoveEvent(MesgerEvent.EventEnum.ClickSelectClearID, WreckShip);

    }

    private void WreckShip() {
        StopCoroutine(SetProcess());
        HideProcess();
    }

    public IEnumerator SetProcess() {
        // The countdown starts from the skill's own current GuidTime, not from the full SetupTime.
        GuidTime = Skillinfo.GuidTime;
        gameObject.SetActive(true);
        while (GuidTime>0) {

            // For example, 3 s left with SetupTime 5 gives a slider value of 0.6, which falls
            // towards 0 as frames pass.
            Process.value = GuidTime / Skillinfo.SkillInfo.SetupTime;
            GuidTime -= Time.deltaTime;


            yield return null;
        }
        // Zeroed on exit because the last subtraction usually overshoots below zero.
        GuidTime = 0;
        Process.value = 0;
    }

    public void HideProcess() {
        gameObject.SetActive(false);
        GuidTime = 0;


    }

}
