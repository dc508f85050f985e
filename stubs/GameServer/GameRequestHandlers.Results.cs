// Stand-in for the game's servers (web login service and game server): each battle's win conditions and clock, the ships' battle data (damage, sinkings, deaths), the battle's end and its rewards.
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
        /// <summary>A ship sinks when the damage it took reaches this.</summary>
        public const int ShipHealth = 10000;

        /// <summary>The trainee officer the best player of the winning team recruits.</summary>
        public const int MvpOfficerID = 1900;

        /// <summary>The item each enemy ship sunk drops: a level-break manual.</summary>
        public const int SinkDropItemID = 5001;

        /// <summary>Seconds a battle lasts when above 0 (tests); else its time-limit win condition's.</summary>
        public double BattleSecondsOverride;

        /// <summary>The formed battle's win conditions (the mission's, or its PvP scene's) and clock:
        /// every ship afloat, and the battle ends by time when its time limit is up.</summary>
        private void StartBattleClock(GameServer hub, BattleState battle)
        {
            Ans_BattleStart info = battle.Info;
            List<int> conditions;
            if (info.battleType == (int)BattleMode.Mission)
            {
                info.MissionID = info.battleID;
                conditions = CfgMgr.Instance.GetFromUniqueDic<WarsMissionCfg>(CfgType.WarsMission, info.battleID).WinConIDList;
            }
            else
            {
                info.BattleSceneID = info.battleID;
                conditions = CfgMgr.Instance.GetFromUniqueDic<WarsMultiPvpCfg>(CfgType.WarsMultiPvp, info.battleID).WinCondition;
            }
            double seconds = BattleSecondsOverride;
            foreach (int id in conditions)
            {
                WarsWinConditionCfg cfg = CfgMgr.Instance.GetFromUniqueDic<WarsWinConditionCfg>(CfgType.WarsWinCondition, id);
                if (cfg.Type == 2 && seconds <= 0)
                {
                    seconds = cfg.Value;
                }
            }
            battle.Health = info.psInfoList.Select(s => ShipHealth).ToArray();
            Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(t => EndBattle(hub, battle, TimeUpWinner(battle)));
        }

        /// <summary>When time is up the team that dealt more damage wins; -1 for a draw.</summary>
        private static int TimeUpWinner(BattleState battle)
        {
            lock (battle)
            {
                int[] damage = new int[2];
                foreach (Ans_PlayerBattleInfo ship in battle.Info.psInfoList)
                {
                    damage[ship.team] += ship.battleData.damageToken;
                }
                return damage[0] == damage[1] ? -1 : (damage[0] > damage[1] ? 0 : 1);
            }
        }

        /// <summary>
        /// A ship afloat hits one of the other team: the damage it deals (no more than the target has
        /// left) counts to its damage, a target brought to 0 sinks (a sinking for the shooter, a death
        /// for the target), both grades follow, and every player of the battle is told. The battle ends
        /// when the target's team has no ship afloat. False when the hit cannot be: the battle is over,
        /// a seat is unknown, the ships are of one team or either has sunk.
        /// </summary>
        public bool HitShip(GameServer hub, BattleState battle, int fromSeat, int toSeat, int damage)
        {
            List<Ans_PlayerBattleInfo> ships = battle.Info.psInfoList;
            Ans_PlayerBattleInfo from;
            Ans_PlayerBattleInfo to;
            bool teamSunk;
            lock (battle)
            {
                if (battle.IsOver || fromSeat < 0 || toSeat < 0 || fromSeat >= ships.Count || toSeat >= ships.Count
                    || ships[fromSeat].team == ships[toSeat].team || battle.Health[fromSeat] <= 0 || battle.Health[toSeat] <= 0 || damage <= 0)
                {
                    return false;
                }
                from = ships[fromSeat];
                to = ships[toSeat];
                int dealt = Math.Min(damage, battle.Health[toSeat]);
                battle.Health[toSeat] -= dealt;
                from.battleData.damageToken += dealt;
                if (battle.Health[toSeat] == 0)
                {
                    from.battleData.shipSunk++;
                    to.battleData.beSunked++;
                }
                from.battleData.battleGrade = Grade(from.battleData);
                to.battleData.battleGrade = Grade(to.battleData);
                teamSunk = ships.Where(s => s.team == to.team).All(s => battle.Health[s.seatID] == 0);
            }
            foreach (ClientSession session in battle.SeatOf.Keys.Where(s => !s.IsClosed))
            {
                session.Send(SToCEventCode.StoC_PlayerBattleInfo, from);
                session.Send(SToCEventCode.StoC_PlayerBattleInfo, to);
            }
            if (teamSunk)
            {
                EndBattle(hub, battle, from.team);
            }
            return true;
        }

        /// <summary>The grade (0-10): a point for each 2000 damage and two for each ship sunk.</summary>
        private static float Grade(PlayerBattleData data)
        {
            return Math.Min(10f, data.damageToken / 2000f + 2f * data.shipSunk);
        }

        /// <summary>
        /// Ends the battle once: each of its players gets the rewards of its battle (stored), leaves
        /// the battle, and is told its officers, items and silver, then the result.
        /// </summary>
        private void EndBattle(GameServer hub, BattleState battle, int winTeam)
        {
            Ans_PlayerBattleInfo best;
            lock (battle)
            {
                if (battle.IsOver)
                {
                    return;
                }
                battle.IsOver = true;
                best = battle.Info.psInfoList.Where(s => s.team == winTeam && s.battleData.damageToken > 0)
                    .OrderByDescending(s => s.battleData.damageToken).FirstOrDefault();
            }
            hub.WriteLog("battle " + battle.Info.battleID + " over, won by team " + winTeam);
            foreach (KeyValuePair<ClientSession, int> seat in battle.SeatOf)
            {
                ClientSession session = seat.Key;
                Ans_BattleOver result = new Ans_BattleOver { battleID = battle.Info.battleID, winTeam = winTeam };
                result.overInfoList.AddRange(battle.Info.psInfoList.Select(s => new PlayerOverInfo { seatID = s.seatID, battleInfo = s.battleData }));
                List<OfficerInfo> changed;
                lock (hub.Store.Sync)
                {
                    changed = Reward(session.Player, battle.Info.psInfoList[seat.Value], winTeam, best, result);
                    session.Player.Battle = null;
                }
                if (!session.IsClosed)
                {
                    SendOfficerInfo(session, changed, new List<int>());
                    session.Send(SToCEventCode.StoC_BattleOver, result);
                }
            }
        }

        /// <summary>
        /// The player's rewards, doubled on a win: exp 30 + damage/100 + 50 a sinking, silver 100 +
        /// damage/50 + 100 a sinking; on a win a medal (up to the cap of global setting 4); a
        /// level-break manual for each sinking; a trainee officer for the best of the winning team.
        /// The officers of the player's chosen ship gain the exp (levels by the grade table, up to
        /// their level cap) and 1 + sinkings skillful (up to global setting 7). Returns the officers
        /// that changed or came.
        /// </summary>
        private List<OfficerInfo> Reward(PlayerState player, Ans_PlayerBattleInfo ship, int winTeam, Ans_PlayerBattleInfo best, Ans_BattleOver result)
        {
            PlayerBattleData data = ship.battleData;
            int factor = ship.team == winTeam ? 2 : 1;
            result.exp = factor * (30 + data.damageToken / 100 + 50 * data.shipSunk);
            result.moneyN = factor * (100 + data.damageToken / 50 + 100 * data.shipSunk);
            int medalCap = int.Parse(CfgMgr.Instance.GetFromUniqueDic<GlobalSettingCfg>(CfgType.GlobalSetting, 4).Value);
            result.medal = ship.team == winTeam && player.Medal < medalCap ? 1 : 0;
            player.Exp += result.exp;
            player.Silver += result.moneyN;
            player.Medal += result.medal;
            result.medalTotal = player.Medal;
            if (data.shipSunk > 0)
            {
                int count;
                player.Items.TryGetValue(SinkDropItemID, out count);
                player.Items[SinkDropItemID] = count + data.shipSunk;
                result.items.Add(new DropGoodsInfo { goodsID = SinkDropItemID, goodsNum = data.shipSunk });
            }
            List<OfficerInfo> changed = new List<OfficerInfo>();
            int skillCap = int.Parse(CfgMgr.Instance.GetFromUniqueDic<GlobalSettingCfg>(CfgType.GlobalSetting, 7).Value);
            foreach (OfficerInfo officer in player.Officers.Where(o => o.dock == player.DockSelected))
            {
                int levelCap = OfficerCfg(officer.officerID).LvBreak[officer.nowLvBreak];
                officer.exp += result.exp;
                while (officer.level < levelCap && officer.exp >= CfgMgr.Instance.GetFromUniqueDic<WarsGradeCfg>(CfgType.WarsGrade, officer.level).OfficerExp)
                {
                    officer.exp -= CfgMgr.Instance.GetFromUniqueDic<WarsGradeCfg>(CfgType.WarsGrade, officer.level).OfficerExp;
                    officer.level++;
                }
                if (officer.level >= levelCap)
                {
                    officer.exp = 0;
                }
                officer.skilful = Math.Min(skillCap, officer.skilful + 1 + data.shipSunk);
                changed.Add(officer);
                result.officerSettles.Add(new OfficerSettleInfo { dataID = officer.dataID, level = officer.level, exp = officer.exp, skilful = officer.skilful });
            }
            if (best == ship)
            {
                OfficerInfo recruit = new OfficerInfo { dataID = player.NextOfficerID++, officerID = MvpOfficerID, level = 1, skilful = 10, dock = -1, lastShipClass = -1, sets = -1 };
                player.Officers.Add(recruit);
                changed.Add(recruit);
                result.officers.Add(new DropGoodsInfo { goodsID = MvpOfficerID, goodsNum = 1 });
            }
            return changed;
        }
    }
}
