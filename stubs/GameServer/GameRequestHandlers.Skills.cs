// Stand-in for the game's servers (web login service and game server): the ships' skills in battle.
using System;
using System.Threading.Tasks;
using MsgClass;
using NFLCfg;

namespace GameServerStandIn
{
    public partial class GameRequestHandlers
    {
        /// <summary>CL_UseSkill: a skill of the skill table that is not cooling down is granted and the
        /// client is told each phase as it comes, after the lengths the table gives: the wind-up (Guid),
        /// acting (Play), stopped and cooling down (CD), ready again (CanPlay). A skill that is unknown or
        /// still cooling down is refused.</summary>
        private void OnUseSkill(ClientSession session, Req_UseSkill req)
        {
            WarsSkillCfg skill = CfgMgr.Instance.GetFromUniqueDic<WarsSkillCfg>(CfgType.WarsSkill, req.skillID);
            if (skill == null)
            {
                session.SendError(SToCEventCode.StoC_UseSkill, "no skill " + req.skillID);
                return;
            }
            DateTime now = session.Hub.Now;
            lock (session.Hub.Store.Sync)
            {
                DateTime ready;
                if (session.Player.SkillReadyTime.TryGetValue(req.skillID, out ready) && ready > now)
                {
                    session.SendError(SToCEventCode.StoC_UseSkill, 15021, "skill " + req.skillID + " is cooling down");
                    return;
                }
                session.Player.SkillReadyTime[req.skillID] = now.AddSeconds(skill.SetupTime + skill.SkillCD);
            }
            SendSkillPhase(session, req, SkillPhase.Guid);
            Task.Run(async () =>
            {
                await Task.Delay(skill.SetupTime * 1000);
                SendSkillPhase(session, req, SkillPhase.Play);
                await Task.Delay(skill.KeepTime * 1000);
                SendSkillPhase(session, req, SkillPhase.CD);
                await Task.Delay(Math.Max(0, skill.SkillCD - skill.KeepTime) * 1000);
                SendSkillPhase(session, req, SkillPhase.CanPlay);
            });
        }

        private static void SendSkillPhase(ClientSession session, Req_UseSkill req, SkillPhase phase)
        {
            session.Send(SToCEventCode.StoC_UseSkill, new Ans_UseSkill { seatID = req.seatID, skillID = req.skillID, phase = (int)phase });
        }
    }
}
