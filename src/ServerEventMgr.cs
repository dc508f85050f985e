using System;

/// <summary>
/// Hands the battle's server events to the battle screen: chat lines (updateChatChannel), the
/// battle's remaining time (BattleRemainTime), and ships damaged or sunk (hit effects, KillMessage,
/// KillOfficerMessage and, when the player's ship sinks, ReviveTimePanel). It listens from its
/// creation on.
/// </summary>
public class ServerEventMgr
{
    /// <summary>A chat line arrived.</summary>
    public Action<MsgClass.Ans_Chat> updateChatChannel;

    /// <summary>The string of a hit in the hit streak, of a kill by another ship.</summary>
    public const int HitMsg = 2224;
    public const int KillMsg = 2222;

    public ServerEventMgr()
    {
        EventClass.AddListener(SToCEventCode.StoC_Chat, _receiveChat);
        EventClass.AddListener(SToCEventCode.StoC_RefreshRemainTime, _receiveRemainTime);
        EventClass.AddListener(SToCEventCode.StoC_ShipHit, _receiveShipHit);
    }

    private void _receiveChat(SessionData sd)
    {
        if (updateChatChannel != null)
        {
            updateChatChannel(sd.getData<MsgClass.Ans_Chat>());
        }
    }

    private void _receiveRemainTime(SessionData sd)
    {
        BattleRemainTime remainTime = UIManager.ins == null ? null : UIManager.ins.GetCompByName<BattleRemainTime>("BattleRemainTime");
        if (remainTime != null)
        {
            remainTime.Show(sd.getData<MsgClass.Ans_RefreshRemainTime>().remainTime);
        }
    }

    /// <summary>
    /// A shell or torpedo hit shows the hit effect at the target ship; the player's hits count in the
    /// hit streaks; fire and flooding on the player's ship are shown; a sinking is a kill line for
    /// everyone (friend or enemy by the shooter's team) with the icons of the officers who went down,
    /// a kill prompt for its shooter and the revive countdown for its target, which is sunk until the
    /// server's revive time is over and it is back at sea.
    /// </summary>
    private void _receiveShipHit(SessionData sd)
    {
        MsgClass.Ans_ShipHit hit = sd.getData<MsgClass.Ans_ShipHit>();
        if (KillMessage.Instance == null || NFLSceneManager.player == null)
        {
            return;
        }
        int mySeat = NFLSceneManager.player.seatID;
        KillMessageSlot.HitType type = (KillMessageSlot.HitType)hit.hitType;
        Wars_ShipLocalValue targetShip = NFLSceneManager.FindShip(hit.targetSeat);
        if (type == KillMessageSlot.HitType.Normal || type == KillMessageSlot.HitType.Torpedo)
        {
            if (targetShip != null)
            {
                Wars_HitParticles effect = HitParticlePoolSystem.GetParticle(HitParticlePoolSystem.HitParticleHitType.Ship, "effectobj_shiphit");
                if (effect != null)
                {
                    effect.EmitParticlesWithPos(targetShip.transform.position);
                }
            }
        }
        if (hit.shooterSeat == mySeat && (type == KillMessageSlot.HitType.Normal || type == KillMessageSlot.HitType.HitPlane))
        {
            KillMessage.Instance.SetHitMsg(HitMsg, type);
        }
        if (hit.targetSeat == mySeat && type == KillMessageSlot.HitType.OnFire)
        {
            KillMessage.Instance.SetOnFireMsg(type);
        }
        if (hit.targetSeat == mySeat && type == KillMessageSlot.HitType.Flooding)
        {
            KillMessage.Instance.SetFloodingMsg(type);
        }
        if (!hit.sunk)
        {
            return;
        }
        if (targetShip != null)
        {
            targetShip.sunk = true;
            TimeSystem.AlarmClock backAtSea = new TimeSystem.AlarmClock { AlarmTime = hit.reviveTime, TimeUpCallback = (left, arg) => targetShip.sunk = false };
            MonoSingleton<TimeSystem>.Instance.AddAlarmClock(ref backAtSea);
        }
        MsgClass.Ans_PlayerBattleInfo shooter = Wars_Values.CombatData.psInfoList.Find(p => p.seatID == hit.shooterSeat);
        MsgClass.Ans_PlayerBattleInfo target = Wars_Values.CombatData.psInfoList.Find(p => p.seatID == hit.targetSeat);
        KillMessage.CampType camp = shooter.team == NFLSceneManager.player.playerTeam ? KillMessage.CampType.Friend : KillMessage.CampType.Enemy;
        KillMessage.Instance.SetKillMsg(shooter.playerName, target.playerName, hit.shooterSeat == mySeat ? KillMessage.YouKillMsg : KillMsg, camp);
        if (hit.shooterSeat == mySeat)
        {
            KillMessage.Instance.SetKillPrompt();
        }
        foreach (MsgClass.OfficerInfo o in hit.downOfficers)
        {
            KillOfficerMessage.Instance.SetKillOfficerIcon(o.ToOfficerInfo());
        }
        ReviveTimePanel revive = UIManager.ins == null ? null : UIManager.ins.GetCompByName<ReviveTimePanel>("ReviveTimePanel");
        if (hit.targetSeat == mySeat && revive != null)
        {
            revive.SetReviveTime(hit.reviveTime);
        }
    }

    /// <summary>Tells the server the player has done the task.</summary>
    public void RequestAchieveCompleted(TaskType type)
    {
        NetManager.Send(new MsgClass.Req_AchieveCompleted { taskType = (int)type }, CToSEventCode.CToS_AchieveCompleted, null);
    }
}
