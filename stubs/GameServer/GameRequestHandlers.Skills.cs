// Stand-in for the game's servers (web login service and game server): the ships' skills in battle.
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
        /// <summary>CL_UseSkill: a skill of the skill table that the player's own ship in the battle uses
        /// and that is not cooling down is granted: every player of the battle is told each phase as it
        /// comes, after the lengths the table gives: the wind-up (Guid), acting (Play), stopped and
        /// cooling down (CD), ready again (CanPlay). Anything else is refused.</summary>
        private void OnUseSkill(ClientSession session, Req_UseSkill req)
        {
            WarsSkillCfg skill = CfgMgr.Instance.GetFromUniqueDic<WarsSkillCfg>(CfgType.WarsSkill, req.skillID);
            string refusal = null;
            int errorCode = 0;
            List<ClientSession> receivers = null;
            DateTime now = session.Hub.Now;
            lock (session.Hub.Store.Sync)
            {
                BattleState battle = session.Player.Battle;
                DateTime ready;
                if (battle == null || !battle.SeatOf.ContainsKey(session) || battle.SeatOf[session] != req.seatID)
                {
                    refusal = "seat " + req.seatID + " is not the player's ship in a battle";
                }
                else if (skill == null)
                {
                    refusal = "no skill " + req.skillID;
                }
                else if (session.Player.SkillReadyTime.TryGetValue(req.skillID, out ready) && ready > now)
                {
                    refusal = "skill " + req.skillID + " is cooling down";
                    errorCode = 15021;
                }
                else
                {
                    session.Player.SkillReadyTime[req.skillID] = now.AddSeconds(skill.SetupTime + skill.SkillCD);
                    receivers = battle.SeatOf.Keys.Where(s => !s.IsClosed).ToList();
                }
            }
            if (refusal != null)
            {
                session.SendError(SToCEventCode.StoC_UseSkill, errorCode, refusal);
                return;
            }
            SendSkillPhase(receivers, req, SkillPhase.Guid);
            Task.Run(async () =>
            {
                await Task.Delay(skill.SetupTime * 1000);
                SendSkillPhase(receivers, req, SkillPhase.Play);
                await Task.Delay(skill.KeepTime * 1000);
                SendSkillPhase(receivers, req, SkillPhase.CD);
                await Task.Delay(Math.Max(0, skill.SkillCD - skill.KeepTime) * 1000);
                SendSkillPhase(receivers, req, SkillPhase.CanPlay);
            });
        }

        private static void SendSkillPhase(List<ClientSession> receivers, Req_UseSkill req, SkillPhase phase)
        {
            foreach (ClientSession receiver in receivers)
            {
                receiver.Send(SToCEventCode.StoC_UseSkill, new Ans_UseSkill { seatID = req.seatID, skillID = req.skillID, phase = (int)phase });
            }
        }
    }
}
