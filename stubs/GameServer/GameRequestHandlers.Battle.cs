// Stand-in for the game's servers (web login service and game server): forming a battle from the matchmaking queue, and the ships' orders in it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MsgClass;
using NFLCfg;

namespace GameServerStandIn
{
    public partial class GameRequestHandlers
    {
        /// <summary>Seconds after a player starts matchmaking until the server forms the battle with the
        /// players then waiting on the server, filling the empty seats with ships it sails itself; longer
        /// than the client's cancel countdown (global setting 2), so a waiting player may still cancel.</summary>
        public double BattleFormSeconds = 10;

        /// <summary>How far apart the ships of a team start, and how far the teams start from each
        /// other (world units).</summary>
        public const float ShipSpacing = 300f;
        public const float TeamDistance = 2000f;

        /// <summary>The server's own ships sail this class.</summary>
        public int ServerShipClass = 101;

        private void ScheduleBattle(ClientSession session, int battleID)
        {
            Task.Delay(TimeSpan.FromSeconds(BattleFormSeconds)).ContinueWith(t => FormBattle(session, battleID));
        }

        /// <summary>Forms the battle if the player still waits: the waiting players of the server take the
        /// first seats, teams alternating, the rest go to the server's ships; each player is told.</summary>
        private void FormBattle(ClientSession session, int battleID)
        {
            WarsBattleCfg cfg = CfgMgr.Instance.GetFromUniqueDic<WarsBattleCfg>(CfgType.WarsBattle, battleID);
            BattleState battle = new BattleState();
            battle.Info = new Ans_BattleStart { battleID = battleID, battleType = (int)cfg.GameType };
            battle.EndTime = session.Hub.Now.AddSeconds(BattleSeconds);
            lock (session.Hub.Store.Sync)
            {
                if (session.IsClosed || session.Player == null || !session.Player.InMatchmaking)
                {
                    return;
                }
                List<ClientSession> players = session.Server.Sessions
                    .Where(s => !s.IsClosed && s.Player != null && s.Player.InMatchmaking).Take(PlayersPerBattle).ToList();
                for (int seat = 0; seat < PlayersPerBattle; seat++)
                {
                    ClientSession human = seat < players.Count ? players[seat] : null;
                    int team = seat % 2;
                    int rank = seat / 2;
                    Ans_PlayerBattleInfo ship = new Ans_PlayerBattleInfo
                    {
                        seatID = seat,
                        team = team,
                        playerID = human == null ? 0 : human.Player.PlayerID,
                        playerName = human == null ? "Ship " + (seat + 1) : human.Player.Name,
                        shipInfo = new ShipInfo { shipClass = human == null ? ServerShipClass : human.Player.Ships[human.Player.DockSelected].ShipClass },
                        posX = (rank - (PlayersPerBattle / 2 - 1) / 2f) * ShipSpacing,
                        posZ = team * TeamDistance,
                        rotY = team * 180,
                    };
                    battle.Info.psInfoList.Add(ship);
                    if (human != null)
                    {
                        battle.SeatOf[human] = seat;
                        human.Player.InMatchmaking = false;
                        human.Player.Battle = battle;
                        human.Player.LastBattleServerID = session.Server.ServerID;
                    }
                }
            }
            session.Hub.WriteLog("server " + session.Server.ServerID + ": battle " + battleID + " formed with " + battle.SeatOf.Count + " player(s)");
            StartBattleClock(session.Hub, battle);
            foreach (ClientSession human in battle.SeatOf.Keys)
            {
                human.Send(SToCEventCode.StoC_BattleStart, battle.Info);
            }
        }

        /// <summary>CToS_ShipControl: the player's ship's orders (held to -1..1) go to every player of the
        /// battle, the sender included, with the ship's seat.</summary>
        private void OnShipControl(ClientSession session, Req_ShipControl req)
        {
            BattleState battle;
            Ans_ShipControl echo = null;
            lock (session.Hub.Store.Sync)
            {
                battle = session.Player.Battle;
                int seat;
                if (battle != null && battle.SeatOf.TryGetValue(session, out seat))
                {
                    echo = new Ans_ShipControl
                    {
                        seatID = seat,
                        objectSpeed = Math.Max(-1, Math.Min(1, req.objectSpeed)),
                        turnAngle = Math.Max(-1, Math.Min(1, req.turnAngle)),
                    };
                }
            }
            if (echo == null)
            {
                session.SendError(SToCEventCode.StoC_ShipControl, "not in a battle");
                return;
            }
            SendToBattle(battle, SToCEventCode.StoC_ShipControl, echo);
        }
    }
}
