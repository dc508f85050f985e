// Stand-in for the game's servers (web login service and game server): the ships' battle data (damage, sinkings, deaths) from the hits, the battle's end by a sunk team or by time, and its rewards.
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
        /// <summary>The damage a hit deals.</summary>
        public const int HitDamage = 1000;

        /// <summary>The trainee officer the best player of the winning team recruits.</summary>
        public const int MvpOfficerID = 1900;

        /// <summary>The item each enemy ship sunk drops: a level-break manual.</summary>
        public const int SinkDropItemID = 5001;

        /// <summary>The formed battle's win conditions (the mission's, or its PvP scene's), and its end
        /// by time when EndTime comes.</summary>
        private void StartBattleClock(GameServer hub, BattleState battle)
        {
            Ans_BattleStart info = battle.Info;
            if (info.battleType == (int)BattleMode.Mission)
            {
                info.MissionID = info.battleID;
            }
            else
            {
                info.BattleSceneID = info.battleID;
            }
            Task.Delay(TimeSpan.FromSeconds(Math.Max(0, (battle.EndTime - hub.Now).TotalSeconds))).ContinueWith(t => EndBattle(hub, battle, TimeUpWinner(battle)));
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
        /// A hit the battle's players were told of goes into the battle data: against the other team
        /// the shooter deals HitDamage, and a sinking counts for it; the sunk target counts a death.
        /// Both grades follow and every player of the battle is told. The battle ends when every ship
        /// of the target's team is sunk at once.
        /// </summary>
        private void RecordHit(GameServer hub, BattleState battle, int shooterSeat, int targetSeat, bool sink)
        {
            Ans_PlayerBattleInfo shooter = battle.Info.psInfoList.Find(s => s.seatID == shooterSeat);
            Ans_PlayerBattleInfo target = battle.Info.psInfoList.Find(s => s.seatID == targetSeat);
            DateTime now = hub.Now;
            bool teamSunk;
            lock (battle)
            {
                if (shooter.team != target.team)
                {
                    shooter.battleData.damageToken += HitDamage;
                    shooter.battleData.shipSunk += sink ? 1 : 0;
                }
                target.battleData.beSunked += sink ? 1 : 0;
                shooter.battleData.battleGrade = Grade(shooter.battleData);
                target.battleData.battleGrade = Grade(target.battleData);
            }
            lock (hub.Store.Sync)
            {
                DateTime until;
                teamSunk = battle.Info.psInfoList.Where(s => s.team == target.team)
                    .All(s => battle.SunkUntil.TryGetValue(s.seatID, out until) && until > now);
            }
            foreach (ClientSession session in battle.SeatOf.Keys.Where(s => !s.IsClosed))
            {
                session.Send(SToCEventCode.StoC_PlayerBattleInfo, shooter);
                session.Send(SToCEventCode.StoC_PlayerBattleInfo, target);
            }
            if (teamSunk)
            {
                EndBattle(hub, battle, 1 - target.team);
            }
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
