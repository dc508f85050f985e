/*
 * On play, spawns the smoke prefab, loading it from Resources on first use, and sends its
 * PullSmoke component to listeners with the seat id. The stop event carries the skill and that
 * same component.
 */
using NFLCfg;
using UnityEngine;

/// <summary>
/// 牵引烟
/// </summary>
public class Pullsmoke : SkillTrigger {

    private const string EffectPath = "Prefabs/SkillPrefab/PullSmoke";


    private GameObject EffectPrefab;


    private GameObject Effect;

    private PullSmoke m_Smoke;


    public override void Play() {
        base.Play();
        if (EffectPrefab == null) {
            EffectPrefab = Resources.Load(EffectPath) as GameObject;
        }
        // Effect is kept once created, so later plays on this skill spawn nothing and send no play
        // event, although base.Play has already restarted the timers.
        if (EffectPrefab != null && Effect == null) {
            Effect = Instantiate(EffectPrefab);
            m_Smoke = Effect.GetComponent<PullSmoke>();

            MesgerEvent.SendMessageEvt(MesgerEvent.EventEnum.PullsmokePlay,Setid, m_Smoke);
            if (Setid == SYRITRASceneManager.player.seatID && SourceManager3.ins != null && SourceManager3.ins.Get2DSoundState("Pull_cigarette") == false) SourceManager3.ins.Play2DSound("Pull_cigarette");

        }
  
    }


    public override void StopSkill() {
        base.StopSkill();
        // The stop event is sent only if an effect was spawned and its prefab had a PullSmoke
        // component.
        if (Effect != null&&m_Smoke!=null) {
            MesgerEvent.SendMessageEvt<SkillTrigger, PullSmoke>(MesgerEvent.EventEnum.PullsmokeStop,this, m_Smoke);
        }
       
    }


}
