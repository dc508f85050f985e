// Stand-in for the game's servers (web login service and game server): the battle screen's chat, remaining time, ammo change and damage reports.
using System;
using System.Collections.Generic;
using System.Linq;
using MsgClass;

namespace GameServerStandIn
{
    public partial class GameRequestHandlers
    {
        /// <summary>How long a battle lasts from its forming, and how long a sunk ship waits to deploy
        /// again (seconds).</summary>
        public double BattleSeconds = 600;
        public double ReviveSeconds = 15;

        /// <summary>The private channel (to one named player) and the admin's channel, on which no
        /// player may speak.</summary>
        public const int PrivateChannel = 4;
        public const int AdminChannel = 3;

        /// <summary>The chat-ban values under which a player may chat, as the client checks them.</summary>
        private static readonly double[] ChatAllowed = { 0, -2, -3, -4, -5, -6 };

        /// <summary>CToS_Chat: the player's line goes to the players of the player's battle (see Say);
        /// a banned player, the admin's channel and an empty line are refused.</summary>
        private void OnChat(ClientSession session, Req_Chat req)
        {
            string refusal;
            BattleState battle = session.Player.Battle;
            if (!ChatAllowed.Contains(session.Player.ChatBanTimeStamp))
            {
                session.SendError(SToCEventCode.StoC_Chat, 5730, "banned from chat");
                return;
            }
            if (battle == null || req.channel == AdminChannel || string.IsNullOrEmpty(req.msg))
            {
                refusal = "no such chat";
            }
            else
            {
                refusal = Say(battle, session.Player.Name, req.channel, req.msg, req.toPlayerName, session);
            }
            if (refusal != null)
            {
                session.SendError(SToCEventCode.StoC_Chat, refusal);
            }
        }

        /// <summary>Passes the line to every player of the battle; on the private channel only to the
        /// speaker and the named ship's player. Null, or why it was not passed on.</summary>
        private string Say(BattleState battle, string from, int channel, string msg, string to, ClientSession speaker)
        {
            List<ClientSession> receivers = battle.SeatOf.Keys.Where(s => !s.IsClosed).ToList();
            if (channel == PrivateChannel)
            {
                receivers = receivers.Where(s => s == speaker || s.Player.Name == to).ToList();
                if (!battle.Info.psInfoList.Any(p => p.playerName == to))
                {
                    return "no player " + to + " in the battle";
                }
            }
            Ans_Chat chat = new Ans_Chat { channel = channel, fromPlayerName = from, msg = msg };
            foreach (ClientSession receiver in receivers)
            {
                receiver.Send(SToCEventCode.StoC_Chat, chat);
            }
            return null;
        }

        /// <summary>The server's side: in the player's battle, the ship at the seat (seat -1: the admin
        /// "GM") says the text on the channel (the private channel: to the player). Null, or why it was
        /// not said.</summary>
        public string BattleChat(GameServer hub, int playerID, int seat, int channel, string text)
        {
            PlayerState player = hub.FindPlayer(playerID);
            BattleState battle = player == null ? null : player.Battle;
            Ans_PlayerBattleInfo ship = battle == null ? null : battle.Info.psInfoList.Find(p => p.seatID == seat);
            if (battle == null || (ship == null && seat != -1))
            {
                return "no seat " + seat + " in the player's battle";
            }
            return Say(battle, ship == null ? "GM" : ship.playerName, channel, text, player.Name, null);
        }

        /// <summary>RefreshRemainTime: the whole seconds left of the player's battle.</summary>
        private void OnRefreshRemainTime(ClientSession session, Req_RefreshRemainTime req)
        {
            BattleState battle = session.Player.Battle;
            if (battle == null)
            {
                session.SendError(SToCEventCode.StoC_RefreshRemainTime, "not in a battle");
                return;
            }
            int remain = (int)Math.Max(0, Math.Ceiling((battle.EndTime - session.Hub.Now).TotalSeconds));
            session.Send(SToCEventCode.StoC_RefreshRemainTime, new Ans_RefreshRemainTime { remainTime = remain });
        }

        /// <summary>CToS_ChangeAmmoSet: the gun sets of the player's own seat switch to their other ammo
        /// (and back at the next change).</summary>
        private void OnChangeAmmoSet(ClientSession session, Req_ChangeAmmoSet req)
        {
            lock (session.Hub.Store.Sync)
            {
                BattleState battle = session.Player.Battle;
                if (battle == null || !battle.SeatOf.ContainsKey(session) || battle.SeatOf[session] != req.seatID)
                {
                    session.SendError(SToCEventCode.StoC_ShipHit, "not the player's seat");
                    return;
                }
                foreach (int gunSet in req.gunSetID)
                {
                    if (!session.Player.ChangedAmmoGunSets.Remove(gunSet))
                    {
                        session.Player.ChangedAmmoGunSets.Add(gunSet);
                    }
                }
            }
            session.Hub.WriteLog("player " + session.Player.PlayerID + ": gun sets with the other ammo: " + string.Join(",", session.Player.ChangedAmmoGunSets));
        }

        /// <summary>The server's side: in the player's battle the ship at the shooter's seat hits the one
        /// at the target's seat (hitType: KillMessageSlot.HitType), sinking it if sink; every player of
        /// the battle is told, a sinking with the officers aboard the target (a player's, on the ship of
        /// the dock it took; the server's ships carry none). A sunk ship neither shoots nor is hit until
        /// it may deploy again, ReviveSeconds later. Null, or why there was no hit.</summary>
        public string ShipHit(GameServer hub, int playerID, int shooterSeat, int targetSeat, int hitType, bool sink)
        {
            PlayerState player = hub.FindPlayer(playerID);
            BattleState battle = player == null ? null : player.Battle;
            DateTime now = hub.Now;
            Ans_ShipHit hit = new Ans_ShipHit { shooterSeat = shooterSeat, targetSeat = targetSeat, hitType = hitType, sunk = sink };
            lock (hub.Store.Sync)
            {
                if (battle == null || battle.Info.psInfoList.Count(p => p.seatID == shooterSeat || p.seatID == targetSeat) != 2)
                {
                    return "no such seats in the player's battle";
                }
                foreach (int seat in new[] { shooterSeat, targetSeat })
                {
                    DateTime until;
                    if (battle.SunkUntil.TryGetValue(seat, out until) && until > now)
                    {
                        return "the ship at seat " + seat + " is sunk";
                    }
                }
                if (sink)
                {
                    battle.SunkUntil[targetSeat] = now.AddSeconds(ReviveSeconds);
                    hit.reviveTime = (battle.SunkUntil[targetSeat] - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                    PlayerState target = hub.FindPlayer(battle.Info.psInfoList.Find(p => p.seatID == targetSeat).playerID);
                    if (target != null)
                    {
                        hit.downOfficers = target.Officers.Where(o => o.dock == target.DockSelected).ToList();
                    }
                }
            }
            SendToBattle(battle, SToCEventCode.StoC_ShipHit, hit);
            RecordHit(hub, battle, shooterSeat, targetSeat, sink);
            return null;
        }
    }
}
