// Stand-in for the game's servers (web login service and game server): the lobby's requests (armor, matchmaking) and gained goods.
using System.Collections.Generic;
using System.Linq;
using MsgClass;
using NFLCfg;

namespace GameServerStandIn
{
    public partial class GameRequestHandlers
    {
        /// <summary>Players a battle needs; the predicted wait is 15 s for each one still missing.</summary>
        public const int PlayersPerBattle = 10;

        private static ShipInfo ShipOf(ShipState s)
        {
            return new ShipInfo
            {
                shipClass = s.ShipClass, displacement = s.Displacement,
                beltArmorF = s.Armor[0], beltArmorM = s.Armor[1], beltArmorR = s.Armor[2],
                deckArmorF = s.Armor[3], deckArmorM = s.Armor[4], deckArmorR = s.Armor[5],
                nationID = s.NationID,
            };
        }

        /// <summary>Cmd_ModifyArmor: the same weights and prices as the client's ship table; refused
        /// when nothing changes, the ship gets heavier past its limit, or silver is short. Success
        /// stores the armor, displacement and silver, and sends the new silver.</summary>
        private void OnModifyArmor(ClientSession session, Req_ModifyArmor req)
        {
            PlayerState player = session.Player;
            int errorCode = 0;
            lock (session.Hub.Store.Sync)
            {
                ShipState ship = req.dockID >= 0 && req.dockID < player.Ships.Count ? player.Ships[req.dockID] : null;
                WarsShipCfg cfg = ship == null ? null : CfgMgr.Instance.GetFromUniqueDic<WarsShipCfg>(CfgType.WarsShip, ship.ShipClass);
                if (cfg == null || req.armorValues == null || req.armorValues.Count != 6)
                {
                    errorCode = 74;
                }
                else
                {
                    int displacement = ship.Displacement;
                    int cost = 0;
                    for (int i = 0; i < 6; i++)
                    {
                        int delta = req.armorValues[i] - ship.Armor[i];
                        displacement += delta * (i < 3 ? cfg.armorWeightBelt : cfg.armorWeightDeck);
                        cost += delta * (i < 3 ? (delta >= 0 ? cfg.armorCostBelt : cfg.armorSellBelt) : (delta >= 0 ? cfg.armorCostDeck : cfg.armorSellDeck));
                    }
                    if (req.armorValues.SequenceEqual(ship.Armor))
                    {
                        errorCode = 224;
                    }
                    else if (displacement > cfg.maxDisplace && displacement >= ship.Displacement)
                    {
                        errorCode = 201;
                    }
                    else if (player.Silver < cost)
                    {
                        errorCode = 107;
                    }
                    else
                    {
                        ship.Armor = req.armorValues.ToArray();
                        ship.Displacement = displacement;
                        player.Silver -= cost;
                    }
                }
            }
            if (errorCode != 0)
            {
                session.SendError(SToCEventCode.Cmd_ModifyArmorSuccess, errorCode, "armor change refused");
                return;
            }
            session.Send(SToCEventCode.Cmd_ModifyArmorSuccess, new Ans_NormalReturn { retCode = 0 });
            session.Send(SToCEventCode.Cmd_PlayerWarsInfoChg, new Ans_PlayerWarsInfoChg { goodsType = (int)GoodsType.NORMAL_MONEY, num = player.Silver });
        }

        /// <summary>CToS_EnterBattle: puts the player in the queue of a battle of the table and answers
        /// the predicted wait from the players already waiting on this server.</summary>
        private void OnEnterBattle(ClientSession session, Req_EnterBattle req)
        {
            if (CfgMgr.Instance.GetFromUniqueDic<WarsBattleCfg>(CfgType.WarsBattle, req.battleID) == null)
            {
                session.SendError(SToCEventCode.StoC_EnterBattle, 2156, "no battle " + req.battleID);
                return;
            }
            int waiting;
            lock (session.Hub.Store.Sync)
            {
                session.Player.InMatchmaking = true;
                waiting = session.Server.Sessions.Count(s => s.Player != null && s.Player.InMatchmaking);
            }
            int missing = System.Math.Max(0, PlayersPerBattle - waiting);
            session.Send(SToCEventCode.StoC_EnterBattle, new Ans_EnterBattle { predictWaitTime = missing * 15, waitPlayersCount = waiting });
            ScheduleBattle(session, req.battleID);
        }

        /// <summary>CToS_LeaveBattle: takes the player out of the queue.</summary>
        private void OnLeaveBattle(ClientSession session, Req_LeaveBattle req)
        {
            bool wasWaiting;
            lock (session.Hub.Store.Sync)
            {
                wasWaiting = session.Player.InMatchmaking;
                session.Player.InMatchmaking = false;
            }
            if (!wasWaiting)
            {
                session.SendError(SToCEventCode.StoC_LeaveBattle, 74, "not waiting for a battle");
                return;
            }
            session.Send(SToCEventCode.StoC_LeaveBattle, new Ans_NormalReturn { retCode = 0 });
        }
    }
}
