// Stand-in for the game's servers (web login service and game server): the carriers' squads in battle.
using System;
using System.Collections.Generic;
using System.Linq;
using MsgClass;
using NFLCfg;

namespace GameServerStandIn
{
    public partial class GameRequestHandlers
    {
        /// <summary>Seconds a squad prepares on deck before it may take off.</summary>
        public int PlanePrepareSeconds = 5;
        /// <summary>A ship's hit points before its first hit, and what a bomb, a torpedo and one plane's
        /// burst of machine-gun fire take off.</summary>
        public const int ShipStartHP = 2000;
        public const int BombDamage = 150;
        public const int TorpedoDamage = 400;
        public const int GunDamagePerPlane = 10;

        /// <summary>A carrier in a battle: the planes and weapons left on board (by slot) and its squads.</summary>
        private class CarrierState
        {
            public WarsCarrierCfg Deck;
            public int[] PlanesLeft;
            public int[] WeaponsLeft;
            public readonly Dictionary<int, Ans_PlaneSquadStatus> Squads = new Dictionary<int, Ans_PlaneSquadStatus>();

            /// <summary>The plane type of one of its squads.</summary>
            public NFL_PlaneData PlaneOf(Ans_PlaneSquadStatus squad)
            {
                return Wars_Values.PlaneInfo(Deck.PlaneID[squad.shipPlaneIndex]);
            }

            /// <summary>The planes one of its squads has left: its HP in whole planes, rounded up.</summary>
            public int PlanesIn(Ans_PlaneSquadStatus squad)
            {
                int maxHP = PlaneOf(squad).PlaneMaxHP;
                return (squad.HP + maxHP - 1) / maxHP;
            }
        }

        private readonly Dictionary<BattleState, Dictionary<int, CarrierState>> m_Carriers = new Dictionary<BattleState, Dictionary<int, CarrierState>>();
        private readonly Dictionary<BattleState, Dictionary<int, int>> m_ShipHP = new Dictionary<BattleState, Dictionary<int, int>>();
        private readonly Random m_PlaneRandom = new Random();
        private int m_LastHitID;

        /// <summary>The sender's carrier in its battle (seat checked), or null with the refusal sent.</summary>
        private CarrierState SenderCarrier(ClientSession session, int seatID, out BattleState battle)
        {
            battle = session.Player.Battle;
            int seat;
            if (battle == null || !battle.SeatOf.TryGetValue(session, out seat) || seat != seatID)
            {
                session.SendError(SToCEventCode.StoC_PlaneSquadStatus, "not your ship in a battle");
                return null;
            }
            Dictionary<int, CarrierState> carriers;
            if (!m_Carriers.TryGetValue(battle, out carriers))
            {
                carriers = new Dictionary<int, CarrierState>();
                m_Carriers[battle] = carriers;
            }
            CarrierState carrier;
            if (!carriers.TryGetValue(seat, out carrier))
            {
                WarsShipCfg ship = CfgMgr.Instance.GetFromUniqueDic<WarsShipCfg>(CfgType.WarsShip, battle.Info.psInfoList[seat].shipInfo.shipClass);
                if (ship == null || ship.planeData.Length == 0)
                {
                    session.SendError(SToCEventCode.StoC_PlaneSquadStatus, "the ship carries no planes");
                    return null;
                }
                WarsCarrierCfg deck = ship.planeData[0];
                carrier = new CarrierState { Deck = deck, PlanesLeft = (int[])deck.PlaneCount.Clone(), WeaponsLeft = (int[])deck.PlaneWeaponCount.Clone() };
                carriers[seat] = carrier;
            }
            return carrier;
        }

        private static void SendToBattle(BattleState battle, SToCEventCode code, object msg)
        {
            foreach (ClientSession player in battle.SeatOf.Keys.Where(s => !s.IsClosed).ToList())
            {
                player.Send(code, msg);
            }
        }

        private static int WeaponsPerPlane(NFL_PlaneData plane, int weaponID)
        {
            int i = Array.IndexOf(plane.WeaponUsed, weaponID);
            return i < 0 ? 0 : plane.WeaponPerCount[i];
        }

        /// <summary>CToS_PlanePrepare: the squad gets ready when it is on deck, the planes and weapon are
        /// on board, the squad is not too big, and each hangar asked for fits the plane, holds its planes
        /// and is not taken by another squad waiting to take off. The planes (and a full load of weapons,
        /// as far as they go) leave the ship's stock.</summary>
        private void OnPlanePrepare(ClientSession session, Req_PlanePrepare req)
        {
            string refusal = null;
            Ans_PlaneSquadStatus squad = null;
            BattleState battle;
            lock (session.Hub.Store.Sync)
            {
                CarrierState carrier = SenderCarrier(session, req.seatID, out battle);
                if (carrier == null)
                {
                    return;
                }
                WarsCarrierCfg deck = carrier.Deck;
                Ans_PlaneSquadStatus old;
                int count = req.planePreparationInfos.Sum(p => p.planeCount);
                NFL_PlaneData plane = req.shipPlaneIndex >= 0 && req.shipPlaneIndex < deck.PlaneID.Length ? Wars_Values.PlaneInfo(deck.PlaneID[req.shipPlaneIndex]) : null;
                bool hasWeapon = req.shipPlaneWeaponIndex >= 0 && req.shipPlaneWeaponIndex < deck.PlaneWeaponID.Length;
                if (carrier.Squads.TryGetValue(req.setID, out old) && old.status != 0)
                {
                    refusal = "squad " + req.setID + " is not on deck";
                }
                else if (plane == null || count <= 0 || count > plane.MaxPlaneCountOfSquad || count > carrier.PlanesLeft[req.shipPlaneIndex])
                {
                    refusal = "not so many planes of slot " + req.shipPlaneIndex;
                }
                else if (req.shipPlaneWeaponIndex != -1 && (!hasWeapon || WeaponsPerPlane(plane, deck.PlaneWeaponID[req.shipPlaneWeaponIndex]) == 0))
                {
                    refusal = "the plane cannot carry weapon slot " + req.shipPlaneWeaponIndex;
                }
                else
                {
                    foreach (PlanePreparationInfo p in req.planePreparationInfos)
                    {
                        if (p.runwayID < 0 || p.runwayID >= deck.Runway.Length || p.hangerIndex < 0 || p.hangerIndex >= deck.Runway[p.runwayID].CorrespondingHangerID.Length)
                        {
                            refusal = "no such hangar";
                            break;
                        }
                        WarsCarrierHangerCfg hangar = deck.Hangers[deck.Runway[p.runwayID].CorrespondingHangerID[p.hangerIndex]];
                        bool taken = carrier.Squads.Values.Any(s => s.status == 1 && s.planePreparationInfos.Any(o => o.runwayID == p.runwayID && o.hangerIndex == p.hangerIndex));
                        if (taken || p.planeCount <= 0 || p.planeCount > hangar.MaxPlaneStoppingPos || plane.WingWidth > hangar.MaxWidth || plane.FloatPlane != hangar.FloatPlaneOnly)
                        {
                            refusal = "hangar " + p.hangerIndex + " of runway " + p.runwayID + " cannot take the planes";
                            break;
                        }
                    }
                }
                if (refusal == null)
                {
                    int weapons = hasWeapon ? Math.Min(carrier.WeaponsLeft[req.shipPlaneWeaponIndex], count * WeaponsPerPlane(plane, deck.PlaneWeaponID[req.shipPlaneWeaponIndex])) : 0;
                    carrier.PlanesLeft[req.shipPlaneIndex] -= count;
                    if (hasWeapon)
                    {
                        carrier.WeaponsLeft[req.shipPlaneWeaponIndex] -= weapons;
                    }
                    squad = new Ans_PlaneSquadStatus
                    {
                        seatID = req.seatID,
                        setID = req.setID,
                        status = 1,
                        HP = count * plane.PlaneMaxHP,
                        shipPlaneIndex = req.shipPlaneIndex,
                        shipPlaneCount = count,
                        shipPlaneWeaponIndex = hasWeapon ? req.shipPlaneWeaponIndex : -1,
                        shipPlaneWeaponCount = weapons,
                        isPlugFuel = req.isPlugFuel == 1,
                        endPreparetionTime = session.Hub.UnixNow + PlanePrepareSeconds,
                        planePreparationInfos = req.planePreparationInfos,
                    };
                    carrier.Squads[req.setID] = squad;
                }
            }
            if (refusal != null)
            {
                session.SendError(SToCEventCode.StoC_PlaneSquadStatus, refusal);
                return;
            }
            SendToBattle(battle, SToCEventCode.StoC_PlaneSquadStatus, squad);
        }

        /// <summary>The squad's next state when the request's check passes (under the store's lock),
        /// sent to the battle's players; otherwise the refusal to the sender.</summary>
        private void SquadAction(ClientSession session, Req_PlaneSquadAction req, Func<CarrierState, Ans_PlaneSquadStatus, string> change)
        {
            string refusal;
            Ans_PlaneSquadStatus squad;
            BattleState battle;
            lock (session.Hub.Store.Sync)
            {
                CarrierState carrier = SenderCarrier(session, req.seatID, out battle);
                if (carrier == null)
                {
                    return;
                }
                refusal = carrier.Squads.TryGetValue(req.setID, out squad) ? change(carrier, squad) : "no squad " + req.setID;
            }
            if (refusal == "")
            {
                return;
            }
            if (refusal != null)
            {
                session.SendError(SToCEventCode.StoC_PlaneSquadStatus, refusal);
                return;
            }
            SendToBattle(battle, SToCEventCode.StoC_PlaneSquadStatus, squad);
        }

        /// <summary>CToS_PlaneTakeoff: a prepared squad takes off once its preparation time is over, with
        /// its plane's flight time.</summary>
        private void OnPlaneTakeoff(ClientSession session, Req_PlaneSquadAction req)
        {
            int now = session.Hub.UnixNow;
            SquadAction(session, req, (carrier, squad) =>
            {
                if (squad.status != 1 || now < squad.endPreparetionTime)
                {
                    return "squad " + req.setID + " is not ready to take off";
                }
                squad.status = 2;
                squad.endFlyTime = now + (int)carrier.PlaneOf(squad).FlightTime;
                return null;
            });
        }

        /// <summary>CToS_PlaneLanding: a flying squad lands on a runway no other squad lands on.</summary>
        private void OnPlaneLanding(ClientSession session, Req_PlaneSquadAction req)
        {
            SquadAction(session, req, (carrier, squad) =>
            {
                if (squad.status != 2 || req.runwayID < 0 || req.runwayID >= carrier.Deck.Runway.Length
                    || carrier.Squads.Values.Any(s => s.status == 3 && s.landingRunwayID == req.runwayID))
                {
                    return "squad " + req.setID + " cannot land on runway " + req.runwayID;
                }
                squad.status = 3;
                squad.landingRunwayID = req.runwayID;
                return null;
            });
        }

        /// <summary>CToS_PlaneLandingFinished: the landed squad is back on deck and its planes on board
        /// (a repeat after that is ignored).</summary>
        private void OnPlaneLandingFinished(ClientSession session, Req_PlaneSquadAction req)
        {
            SquadAction(session, req, (carrier, squad) =>
            {
                if (squad.status == 0)
                {
                    return "";
                }
                if (squad.status != 3)
                {
                    return "squad " + req.setID + " is not landing";
                }
                carrier.PlanesLeft[squad.shipPlaneIndex] += carrier.PlanesIn(squad);
                squad.status = 0;
                return null;
            });
        }

        /// <summary>CToS_PlaneAttackGround: a flying squad with weapons drops one load per plane left (as
        /// far as its weapons go); the ship it aimed at, of the other team, takes the weapons' damage.</summary>
        private void OnPlaneAttackGround(ClientSession session, Req_PlaneAttack req)
        {
            Ans_PlaneAttack attack = null;
            string refusal = null;
            BattleState battle;
            lock (session.Hub.Store.Sync)
            {
                CarrierState carrier = SenderCarrier(session, req.seatID, out battle);
                if (carrier == null)
                {
                    return;
                }
                Ans_PlaneSquadStatus squad;
                if (!carrier.Squads.TryGetValue(req.setID, out squad) || squad.status != 2 || squad.shipPlaneWeaponCount <= 0)
                {
                    refusal = "squad " + req.setID + " has nothing to drop";
                }
                else
                {
                    NFL_PlaneWeapon weapon = CfgMgr.Instance.GetFromUniqueDic<NFL_PlaneWeapon>(CfgType.WarsPlaneWeapon, carrier.Deck.PlaneWeaponID[squad.shipPlaneWeaponIndex]);
                    int count = Math.Min(squad.shipPlaneWeaponCount, carrier.PlanesIn(squad) * WeaponsPerPlane(carrier.PlaneOf(squad), weapon.PlaneWeaponID));
                    squad.shipPlaneWeaponCount -= count;
                    attack = new Ans_PlaneAttack
                    {
                        seatID = req.seatID, setID = req.setID, targetSeatID = -1,
                        posX = req.posX, posY = req.posY, posZ = req.posZ, rotY = req.rotY,
                        hitID = ++m_LastHitID, count = count, randomID = m_PlaneRandom.Next(10000),
                    };
                    List<Ans_PlayerBattleInfo> ships = battle.Info.psInfoList;
                    if (req.targetSeatID >= 0 && req.targetSeatID < ships.Count && ships[req.targetSeatID].team != ships[req.seatID].team)
                    {
                        Dictionary<int, int> hp;
                        if (!m_ShipHP.TryGetValue(battle, out hp))
                        {
                            hp = new Dictionary<int, int>();
                            m_ShipHP[battle] = hp;
                        }
                        int left;
                        if (!hp.TryGetValue(req.targetSeatID, out left))
                        {
                            left = ShipStartHP;
                        }
                        attack.targetSeatID = req.targetSeatID;
                        attack.damage = Math.Min(left, count * (weapon.WeaponType == 2 ? TorpedoDamage : BombDamage));
                        attack.targetHP = left - attack.damage;
                        hp[req.targetSeatID] = attack.targetHP;
                    }
                }
            }
            if (refusal != null)
            {
                session.SendError(SToCEventCode.StoC_PlaneAttack, refusal);
                return;
            }
            session.Hub.WriteLog("server " + session.Server.ServerID + ": squad " + req.seatID + "/" + req.setID + " drops " + attack.count + (attack.targetSeatID < 0 ? " on the sea" : " on seat " + attack.targetSeatID + ": -" + attack.damage + " HP, " + attack.targetHP + " left"));
            SendToBattle(battle, SToCEventCode.StoC_PlaneAttack, attack);
        }

        /// <summary>CToS_PlaneAttackAir: a flying squad's burst hits a flying squad of the other team, each
        /// plane left taking GunDamagePerPlane off its HP; a squad with no HP left is lost.</summary>
        private void OnPlaneAttackAir(ClientSession session, Req_PlaneAttack req)
        {
            Ans_PlaneAttack attack = null;
            BattleState battle;
            lock (session.Hub.Store.Sync)
            {
                CarrierState carrier = SenderCarrier(session, req.seatID, out battle);
                if (carrier == null)
                {
                    return;
                }
                Dictionary<int, CarrierState> carriers;
                CarrierState enemy;
                Ans_PlaneSquadStatus squad;
                Ans_PlaneSquadStatus target;
                if (carrier.Squads.TryGetValue(req.setID, out squad) && squad.status == 2
                    && m_Carriers.TryGetValue(battle, out carriers) && carriers.TryGetValue(req.targetSeatID, out enemy)
                    && enemy.Squads.TryGetValue(req.targetSetID, out target) && (target.status == 2 || target.status == 3)
                    && battle.Info.psInfoList[req.targetSeatID].team != battle.Info.psInfoList[req.seatID].team)
                {
                    int damage = Math.Min(target.HP, carrier.PlanesIn(squad) * GunDamagePerPlane);
                    target.HP -= damage;
                    if (target.HP == 0)
                    {
                        target.status = 4;
                        target.deathReason = 2;
                    }
                    attack = new Ans_PlaneAttack
                    {
                        seatID = req.seatID, setID = req.setID, targetSeatID = req.targetSeatID, targetSetID = req.targetSetID,
                        damage = damage, targetHP = target.HP, remainPlanes = enemy.PlanesIn(target),
                    };
                }
            }
            if (attack == null)
            {
                session.SendError(SToCEventCode.StoC_PlaneAttack, "no squad to fire on");
                return;
            }
            SendToBattle(battle, SToCEventCode.StoC_PlaneAttack, attack);
        }
    }
}
