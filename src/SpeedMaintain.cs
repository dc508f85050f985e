/*
 * After the base cooldown and guide check, asks listeners through SkillSpeedIsCanPlay and returns
 * whatever CanPlay holds once the event has been sent. Play broadcasts the seat id.
 */
using NFLCfg;
using UnityEngine;


/// <summary>
/// 加速保持
/// </summary>
public class SpeedMaintain : SkillTrigger {

    public override bool IsCanPlay() {
        if(!base.IsCanPlay()) {
            return false;
        }
        
        MesgerEvent.SendMessageEvt<SkillTrigger>(MesgerEvent.EventEnum.SkillSpeedIsCanPlay,this);
        
        return CanPlay;
    }


    public override void Play() {
        
        base.Play();
        MesgerEvent.SendMessageEvt(MesgerEvent.EventEnum.SkillSpeedMaintain,Setid);
        
        
    }

  

}
