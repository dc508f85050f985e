/*
 * Only the local player's seat triggers this skill. After the base timers start, it broadcasts
 * itself on Accelerated_fillingPlay and plays the loading sound unless that sound is already
 * playing.
 */
using NFLCfg;
using UnityEngine;

/// <summary>
/// 加速装
/// </summary>
public class Accelerated_filling : SkillTrigger {
   
    public override void Play() {
        // Other seats return here, before any keep or cooldown clock starts.
        if (Setid != SYRITRASceneManager.player.seatID)
        {
            return;
        }
        base.Play();
        MesgerEvent.SendMessageEvt<SkillTrigger>(MesgerEvent.EventEnum.Accelerated_fillingPlay, this);
        if (Setid == SYRITRASceneManager.player.seatID && SourceManager3.ins != null && SourceManager3.ins.Get2DSoundState("Acceleration_loading") == false) SourceManager3.ins.Play2DSound("Acceleration_loading");
    }
}
