/*
 * Only the local player's seat triggers this skill. It broadcasts the seat id on play and on stop,
 * starts the spin sound on play and halts it on stop.
 */
using NFLCfg;
using UnityEngine;

/// <summary>
/// 快速装填
/// </summary>
public class RapidMercedes : SkillTrigger {

  

    public override void Play() {
        if (Setid != SYRITRASceneManager.player.seatID)
        {
            return;
        }
        base.Play();
        MesgerEvent.SendMessageEvt(MesgerEvent.EventEnum.RapidMercedesPlay,Setid);
        if (Setid == SYRITRASceneManager.player.seatID && SourceManager3.ins != null && SourceManager3.ins.Get2DSoundState("Spin") == false) SourceManager3.ins.Play2DSound("Spin");
    }

    public override void StopSkill() {
        
        base.StopSkill();
        MesgerEvent.SendMessageEvt(MesgerEvent.EventEnum.RapidMercedesStop,Setid);
        // The stop event has already gone out above, so it is sent even when there is no sound
        // manager or player; only the sound handling is skipped.
        if (SourceManager3.ins == null || SYRITRASceneManager.player == null)
            return;
        if (Setid == SYRITRASceneManager.player.seatID && SourceManager3.ins.Get2DSoundState("Spin") == true && SourceManager3.ins != null) SourceManager3.ins.Stop2DSound("Spin");
    }
}
