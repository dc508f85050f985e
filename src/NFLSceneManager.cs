using UnityEngine;

/// <summary>
/// The scene hub under its other name: the statics are SYRITRASceneManager's own. In battle it hands
/// the ships' orders that the server passes on to the ships, sends the carriers' squad requests and
/// hands the server's squad states and attacks to the squads.
/// </summary>
public class NFLSceneManager : SYRITRASceneManager
{
    private void OnEnable()
    {
        EventClass.AddListener(SToCEventCode.StoC_ShipControl, _receiveShipControl);
        EventClass.AddListener(SToCEventCode.StoC_PlaneSquadStatus, _receivePlaneSquadStatus);
        EventClass.AddErrorListener(SToCEventCode.StoC_PlaneSquadStatus, _receivePlaneSquadRefused);
        EventClass.AddListener(SToCEventCode.StoC_PlaneAttack, _receivePlaneAttack);
    }

    private void OnDisable()
    {
        EventClass.RemoveListener(SToCEventCode.StoC_ShipControl, _receiveShipControl);
        EventClass.RemoveListener(SToCEventCode.StoC_PlaneSquadStatus, _receivePlaneSquadStatus);
        EventClass.RemoveErrorListener(SToCEventCode.StoC_PlaneSquadStatus, _receivePlaneSquadRefused);
        EventClass.RemoveListener(SToCEventCode.StoC_PlaneAttack, _receivePlaneAttack);
    }

    private void _receiveShipControl(SessionData sd)
    {
        MsgClass.Ans_ShipControl msg = sd.getData<MsgClass.Ans_ShipControl>();
        Wars_ShipLocalValue ship = FindShip(msg.seatID);
        if (ship != null)
        {
            ship.GetComponent<Wars_ShipManager>().SetOrders((float)msg.objectSpeed, (float)msg.turnAngle);
        }
    }

    public override void FlyingSquadSetReady(MsgClass.Req_PlanePrepare PrepareInfo)
    {
        NetManager.Send(PrepareInfo, CToSEventCode.CToS_PlanePrepare, null);
    }

    public override void SendTakeoffRequest(int seatID, int setID)
    {
        NetManager.Send(new MsgClass.Req_PlaneSquadAction { seatID = seatID, setID = setID }, CToSEventCode.CToS_PlaneTakeoff, null);
    }

    public override void PlaneSquadLanding(int seatID, int setID, int runwayID)
    {
        NetManager.Send(new MsgClass.Req_PlaneSquadAction { seatID = seatID, setID = setID, runwayID = runwayID }, CToSEventCode.CToS_PlaneLanding, null);
    }

    public override void PlaneSquadLandingFinished(int seatID, int setID)
    {
        NetManager.Send(new MsgClass.Req_PlaneSquadAction { seatID = seatID, setID = setID }, CToSEventCode.CToS_PlaneLandingFinished, null);
    }

    public override void AerialAttackAirToAir(int shooterSeatID, int shooterSqid, int targetSeatID, int targetsetID)
    {
        NetManager.Send(new MsgClass.Req_PlaneAttack { seatID = shooterSeatID, setID = shooterSqid, targetSeatID = targetSeatID, targetSetID = targetsetID }, CToSEventCode.CToS_PlaneAttackAir, null);
    }

    /// <summary>The drop names the ship the squad went for, if it went for one.</summary>
    public override void AirToGroundAttack(int shooterID, int setID, Vector3 pos, float rotY)
    {
        NFL_PlaneSquad squad = FindSquad(shooterID, setID);
        int target = squad != null && squad.EnemyShip != null ? squad.EnemyShip.seatID : -1;
        NetManager.Send(new MsgClass.Req_PlaneAttack { seatID = shooterID, setID = setID, targetSeatID = target, targetSetID = -1, posX = pos.x, posY = pos.y, posZ = pos.z, rotY = rotY }, CToSEventCode.CToS_PlaneAttackGround, null);
    }

    /// <summary>The battle's ship in the seat; null when none sits there.</summary>
    public static Wars_ShipLocalValue FindShip(int seatID)
    {
        foreach (Wars_ShipLocalValue ship in FindObjectsOfType<Wars_ShipLocalValue>())
        {
            if (ship.seatID == seatID)
            {
                return ship;
            }
        }
        return null;
    }

    private static NFL_PlaneSquad FindSquad(int seatID, int setID)
    {
        Wars_ShipLocalValue ship = FindShip(seatID);
        return ship == null ? null : ship.FlyingSquads.Find(s => s.sqID == setID);
    }

    /// <summary>The server's state of a squad: 0 after its landing, otherwise the squad is rebuilt from it
    /// (its planes counted off the ship when it starts to prepare).</summary>
    private void _receivePlaneSquadStatus(SessionData sd)
    {
        MsgClass.Ans_PlaneSquadStatus msg = sd.getData<MsgClass.Ans_PlaneSquadStatus>();
        NFL_PlaneSquad squad = FindSquad(msg.seatID, msg.setID);
        if (squad == null)
        {
            return;
        }
        if (msg.status == 0)
        {
            squad.SquadFinishLand(true);
            return;
        }
        bool countPlane = msg.status == 1 && squad.m_CurrentMoveType == NFL_PlaneSquad.MoveType.FinishLanding;
        NFL_PlaneSquad.SquadPlaneValue[] infos = msg.planePreparationInfos.ConvertAll(p => new NFL_PlaneSquad.SquadPlaneValue(p.runwayID, p.hangerIndex, p.planeCount)).ToArray();
        squad.SquadInfo = new NFL_PlaneSquad.SquadInfoValue(msg.setID, msg.status, msg.shipPlaneIndex, msg.shipPlaneCount, msg.shipPlaneWeaponIndex, msg.shipPlaneWeaponCount, msg.isPlugFuel, msg.endFlyTime, msg.endPreparetionTime, infos);
        squad.SquadInfo.HP = msg.HP;
        squad.SquadInfo.landingRunwayID = msg.landingRunwayID;
        squad.SquadInfo.deathReason = msg.deathReason;
        squad.SetSquadStatus(countPlane);
    }

    /// <summary>A refused squad request: each of the player's squads drops the request its state waits on.</summary>
    private void _receivePlaneSquadRefused(SessionData sd)
    {
        if (player == null)
        {
            return;
        }
        foreach (NFL_PlaneSquad squad in player.FlyingSquads)
        {
            squad.RequestDeckPrepareFailed();
            squad.LandingRequestFailed();
            squad.LandingFinishFailed();
        }
    }

    /// <summary>A squad's attack: a drop releases its weapons and the ship hit takes the damage; in a
    /// dog-fight the shooter fires and the squad hit loses HP and planes.</summary>
    private void _receivePlaneAttack(SessionData sd)
    {
        MsgClass.Ans_PlaneAttack msg = sd.getData<MsgClass.Ans_PlaneAttack>();
        NFL_PlaneSquad shooter = FindSquad(msg.seatID, msg.setID);
        if (msg.targetSetID == -1)
        {
            if (shooter != null)
            {
                shooter.SquadAttackWithWeapon(new Vector3((float)msg.posX, (float)msg.posY, (float)msg.posZ), (float)msg.rotY, msg.hitID, msg.count, msg.randomID);
            }
            Wars_ShipLocalValue ship = FindShip(msg.targetSeatID);
            if (ship != null)
            {
                ship.HP = msg.targetHP;
                ship.sunk = msg.targetHP <= 0;
            }
            return;
        }
        if (shooter != null)
        {
            shooter.PlaneSquadFiring();
        }
        NFL_PlaneSquad target = FindSquad(msg.targetSeatID, msg.targetSetID);
        if (target != null)
        {
            target.SquadChangeHP(msg.targetHP, msg.remainPlanes);
        }
    }
}
