/*
 * Wraps the base play and stop timers with events that carry the skill object itself, so listeners
 * can read its seat and timers. The shooting sound plays only for the local seat and only when it
 * is not already playing.
 */
using NFLCfg;
using UnityEngine;


/// <summary>
/// 精准射击
/// </summary>
public class Precision_shot : SkillTrigger {

   
    public override void Play() {
        base.Play();
        MesgerEvent.SendMessageEvt<SkillTrigger>(MesgerEvent.EventEnum.Precision_shotPlay,this);
        if (Setid == SYRITRASceneManager.player.seatID && SourceManager3.ins != null && SourceManager3.ins.Get2DSoundState("Precision_shooting") == false) SourceManager3.ins.Play2DSound("Precision_shooting");


    }

    public override void StopSkill() {
        base.StopSkill();
        MesgerEvent.SendMessageEvt<SkillTrigger>(MesgerEvent.EventEnum.Precision_shotStop,this);
    }
}
