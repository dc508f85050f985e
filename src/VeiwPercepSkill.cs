/*
 * Readiness is refused for seats other than the player's; otherwise the base check runs, the ready
 * event is sent and true is returned whatever CanPlay holds. StopCD runs that check again, so
 * listeners are notified when the cooldown ends. Play is skipped when an observer exists with a
 * different seat.
 */
using NFLCfg;
using UnityEngine;

/// <summary>
/// 视野增强
/// </summary>
public class VeiwPercepSkill : SkillTrigger {
    public override bool IsMypush { get { return true; } }

    public override bool IsCanPlay() {
        // With no player the seat check is skipped and only the base check applies.
        if(SYRITRASceneManager.player != null && Setid != SYRITRASceneManager.player.seatID) {
            return false;
        }
        if(!base.IsCanPlay()) {
            return false;
        }
        
        MesgerEvent.SendMessageEvt<SkillTrigger>(MesgerEvent.EventEnum.VeiwPercepSkillIsCanPlay,this);
        
        return true;
    }

    public override void StopCD() {
        base.StopCD();
        IsCanPlay();

    }


    public override void Play() {
        if(SYRITRASceneManager.observer != null && Setid != SYRITRASceneManager.observer.seatID) {
            return;
        }
        
        base.Play();
        MesgerEvent.SendMessageEvt<SkillTrigger>(MesgerEvent.EventEnum.VeiwPercepSkillPlay,this);
    }

  

}
