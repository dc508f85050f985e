// Stand-in for the game's servers (web login service and game server): the game server's requests and their handlers.
using System;
using System.Collections.Generic;
using LitJson;
using MsgClass;

namespace GameServerStandIn
{
    /// <summary>
    /// The game server's requests: one handler per CToSEventCode. A new request is one Register line in
    /// the constructor and a handler method (partial: handlers may live in files of their own).
    /// </summary>
    public partial class GameRequestHandlers
    {
        private readonly Dictionary<CToSEventCode, Action<ClientSession, string>> m_Handlers =
            new Dictionary<CToSEventCode, Action<ClientSession, string>>();

        public GameRequestHandlers()
        {
            Register<Req_Login>(CToSEventCode.MsgReq_Login, OnLogin, false);
            Register<Req_ModifyArmor>(CToSEventCode.Cmd_ModifyArmor, OnModifyArmor);
            Register<Req_EnterBattle>(CToSEventCode.CToS_EnterBattle, OnEnterBattle);
            Register<Req_LeaveBattle>(CToSEventCode.CToS_LeaveBattle, OnLeaveBattle);
            Register<Req_UpdatePlayerProgress>(CToSEventCode.PlayerUpdateProgress_2004, OnUpdatePlayerProgress);
            Register<Req_TransRank>(CToSEventCode.TransRank, OnTransRank);
            Register<Req_BreakOfficerLv>(CToSEventCode.BreakOfficerLv, OnBreakOfficerLv);
            Register<Req_ModifyOfficer>(CToSEventCode._2309, OnModifyOfficer);
            Register<Req_UpOfficer>(CToSEventCode._2313, OnUpOfficer);
            Register<Req_Draw>(CToSEventCode.Draw_Req, OnDraw);
            Register<Req_UseSkill>(CToSEventCode.CL_UseSkill, OnUseSkill);
            Register<Req_ShipControl>(CToSEventCode.CToS_ShipControl, OnShipControl);
            Register<Req_PlanePrepare>(CToSEventCode.CToS_PlanePrepare, OnPlanePrepare);
            Register<Req_PlaneSquadAction>(CToSEventCode.CToS_PlaneTakeoff, OnPlaneTakeoff);
            Register<Req_PlaneSquadAction>(CToSEventCode.CToS_PlaneLanding, OnPlaneLanding);
            Register<Req_PlaneSquadAction>(CToSEventCode.CToS_PlaneLandingFinished, OnPlaneLandingFinished);
            Register<Req_PlaneAttack>(CToSEventCode.CToS_PlaneAttackAir, OnPlaneAttackAir);
            Register<Req_PlaneAttack>(CToSEventCode.CToS_PlaneAttackGround, OnPlaneAttackGround);
            Register<Req_AchieveCompleted>(CToSEventCode.CToS_AchieveCompleted, OnAchieveCompleted);
            Register<Req_Chat>(CToSEventCode.CToS_Chat, OnChat);
            Register<Req_RefreshRemainTime>(CToSEventCode.RefreshRemainTime, OnRefreshRemainTime);
            Register<Req_ChangeAmmoSet>(CToSEventCode.CToS_ChangeAmmoSet, OnChangeAmmoSet);
        }

        /// <summary>Adds the handler of a request whose body maps onto T; with needsLogin the request is
        /// ignored (logged) before MsgReq_Login succeeded.</summary>
        public void Register<T>(CToSEventCode code, Action<ClientSession, T> handler, bool needsLogin = true)
        {
            m_Handlers[code] = (session, body) =>
            {
                if (needsLogin && session.Player == null)
                {
                    session.Hub.WriteLog("server " + session.Server.ServerID + ": " + code + " before login ignored");
                    return;
                }
                T msg = JsonMapper.ToObject<T>(string.IsNullOrEmpty(body) ? "{}" : body);
                handler(session, msg);
            };
        }

        /// <summary>Runs the handler of one received frame; unknown codes and failing handlers are logged.</summary>
        public void Handle(ClientSession session, int code, string body)
        {
            Action<ClientSession, string> handler;
            if (!m_Handlers.TryGetValue((CToSEventCode)code, out handler))
            {
                session.Hub.WriteLog("server " + session.Server.ServerID + ": unknown event code " + code + " ignored");
                return;
            }
            try
            {
                handler(session, body);
            }
            catch (Exception e)
            {
                session.Hub.WriteLog("server " + session.Server.ServerID + ": " + (CToSEventCode)code + " failed: " + e.Message);
            }
        }

        /// <summary>MsgReq_Login: checks the key the web login issued, creates the player at the first
        /// login and answers MsgAns_Login; when the player's last battle runs on another listed server it
        /// answers MsgAns_RecommendServer and ends the connection instead. A refused login gets ErrorMes
        /// and the connection is ended.</summary>
        private void OnLogin(ClientSession session, Req_Login req)
        {
            GameServer hub = session.Hub;
            GameTcpServer server = session.Server;
            string refusal = null;
            Ans_Login answer = null;
            int recommendServerID = 0;
            lock (hub.Store.Sync)
            {
                Account account = hub.Store.FindAccountByUserID(req.userID);
                if (server.InMaintenance)
                {
                    refusal = "server " + server.ServerID + " is under maintenance";
                }
                else if (account == null || account.PlayerID != req.playerID)
                {
                    refusal = "no player " + req.playerID + " for user " + req.userID;
                }
                else if (account.Key == null || account.Key != req.certStr || account.ExpireTime != req.expireTime)
                {
                    refusal = "the key is not the one the web login issued";
                }
                else if (account.ExpireTime < hub.UnixNow)
                {
                    refusal = "the key has expired";
                }
                else if (account.Locked)
                {
                    refusal = "the account is locked";
                }
                else
                {
                    PlayerState player = hub.Store.GetOrCreatePlayer(account, hub.Now);
                    hub.KickPlayer(player.PlayerID, session);
                    session.Login(account, player);
                    answer = new Ans_Login
                    {
                        playerName = player.Name,
                        progress = player.Progress,
                        level = player.Level,
                        moneyG = player.Gold,
                        moneyN = player.Silver,
                        medal = player.Medal,
                        lastWinTime = player.LastWinTime,
                        dockSelected = player.DockSelected,
                        chatBanTimeStamp = player.ChatBanTimeStamp,
                        ships = player.Ships.ConvertAll(ShipOf),
                        // Server clock minus the client's: the client runs on this machine (the
                        // stand-in listens on 127.0.0.1 only), so its clock is the machine clock.
                        timeOffset = Math.Round((hub.Now - DateTime.UtcNow).TotalMilliseconds),
                    };
                    if (player.LastBattleServerID != 0 && player.LastBattleServerID != server.ServerID
                        && hub.FindServer(player.LastBattleServerID) != null)
                    {
                        recommendServerID = player.LastBattleServerID;
                    }
                }
            }
            if (refusal != null)
            {
                session.SendError(SToCEventCode.MsgAns_Login, refusal);
                session.Hangup();
                return;
            }
            if (recommendServerID != 0)
            {
                // The player's battle runs on another server: the client is pointed there instead of
                // being logged in here.
                session.Send(SToCEventCode.MsgAns_RecommendServer, new Ans_RecommendServer { recommendSvrID = recommendServerID });
                session.Hangup();
                return;
            }
            hub.WriteLog("server " + server.ServerID + ": player " + req.playerID + " (" + answer.playerName + ") logged in");
            session.Send(SToCEventCode.MsgAns_Login, answer);
            SendOfficerInfo(session, session.Player.Officers, new List<int>());
        }
    }
}
