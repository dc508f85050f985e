/*
 * Runs the base play and stop timers and broadcasts the seat id on each. The detection sound plays
 * only when the seat is the local player's.
 */
using NFLCfg;
using UnityEngine;


/// <summary>
/// 增距探测
/// </summary>
public class Distancedetection : SkillTrigger {

   


    public override void Play() {
        base.Play();
        MesgerEvent.SendMessageEvt(MesgerEvent.EventEnum.DistancedetectionPlay,Setid);
        if (Setid == SYRITRASceneManager.player.seatID && SourceManager3.ins != null && SourceManager3.ins.Get2DSoundState("Super_detection") == false) SourceManager3.ins.Play2DSound("Super_detection");

    }

    public override void StopSkill() {
        // When no player exists, stopping is skipped entirely, so the cooldown is not restarted
        // and no stop event goes out.
        if(SYRITRASceneManager.player == null) {
            return;
        }
        base.StopSkill();
        MesgerEvent.SendMessageEvt(MesgerEvent.EventEnum.DistancedetectionStop,Setid);
    }
}
