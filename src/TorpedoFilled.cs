/*
 * Readiness is left to listeners: they receive the seat id and the skill, and the answer is
 * whatever CanPlay holds afterwards. Play runs only for the local seat, then broadcasts and plays
 * the loading sound.
 */
using NFLCfg;
using UnityEngine;

/// <summary>
/// 鱼雷填装
/// </summary>
public class TorpedoFilled : SkillTrigger {
   

    /// <summary>
    /// 判断是否可以释放
    /// </summary>
    /// <returns></returns>
    public override bool IsCanPlay() {
        if(!base.IsCanPlay())
            return false;

        MesgerEvent.SendMessageEvt<int, SkillTrigger>(MesgerEvent.EventEnum.TorpedoFilledIsCanPlay, Setid,this);

        return CanPlay;
    }

    public override void Play() {
        if (Setid != SYRITRASceneManager.player.seatID)
        {
            return;
        }
        base.Play();
        MesgerEvent.SendMessageEvt<int, SkillTrigger>(MesgerEvent.EventEnum.TorpedoFilled,Setid, this);
        if(Setid==SYRITRASceneManager.player.seatID&&SourceManager3.ins!=null&&SourceManager3.ins.Get2DSoundState("Torpedo_loading")==false) SourceManager3.ins.Play2DSound("Torpedo_loading");
    }
}
