// Stand-in for the game's servers (web login service and game server): the officers' requests
// (promotion, level-cap break, boarding and removing) and recruit draws.
using System;
using System.Collections.Generic;
using System.Linq;
using MsgClass;
using NFLCfg;

namespace GameServerStandIn
{
    public partial class GameRequestHandlers
    {
        /// <summary>Officers a player can keep; a draw that reaches it tells the player.</summary>
        public const int OfficerCapacity = 6;

        private static readonly Random m_DrawRandom = new Random();

        private static OfficerInfo FindOfficer(PlayerState player, int dataID)
        {
            return player.Officers.Find(o => o.dataID == dataID);
        }

        private static WarsOfficerCfg OfficerCfg(int officerID)
        {
            return CfgMgr.Instance.GetFromUniqueDic<WarsOfficerCfg>(CfgType.WarsOfficer, officerID);
        }

        private static List<WarsOfficerTransferCfg> Costs(int id)
        {
            return CfgMgr.Instance.GetFromMultipleDic<WarsOfficerTransferCfg>(CfgType.WarsOfficerTransfer, id) ?? new List<WarsOfficerTransferCfg>();
        }

        /// <summary>Sends the changed officers and the player's items, tickets and silver
        /// (Ans_OfficerInfoChg), ahead of a request's answer.</summary>
        private static void SendOfficerInfo(ClientSession session, IEnumerable<OfficerInfo> changed, List<int> removedIDs)
        {
            PlayerState player = session.Player;
            Ans_OfficerInfoChg msg = new Ans_OfficerInfoChg { moneyN = player.Silver, removedIDs = removedIDs };
            lock (session.Hub.Store.Sync)
            {
                msg.officers.AddRange(changed);
                msg.items.AddRange(player.Items.Select(i => new GoodsInfo { goodsID = i.Key, goodsType = (int)GoodsType.ITEM, goodsNum = i.Value }));
                msg.drawInfos.AddRange(player.Tickets.Select(t => new PlayerDrawInfo { drawType = t.Key, drawItemNum = t.Value }));
            }
            session.Send(SToCEventCode.OfficerInfoChg, msg);
        }

        /// <summary>TransRank: the officer becomes its promotion's officer; the material officers
        /// (the same officer, or trainees of the material's rank, on no ship) and the silver of its
        /// cost table are used up.</summary>
        private void OnTransRank(ClientSession session, Req_TransRank req)
        {
            PlayerState player = session.Player;
            string refusal = null;
            OfficerInfo officer;
            lock (session.Hub.Store.Sync)
            {
                officer = FindOfficer(player, req.transDataID);
                WarsOfficerCfg cfg = officer == null ? null : OfficerCfg(officer.officerID);
                List<OfficerInfo> materials = req.costDataIDs.Distinct().Select(id => FindOfficer(player, id)).ToList();
                int silver = 0;
                if (cfg == null || cfg.TransferID <= 0 || OfficerCfg(cfg.TransferID) == null)
                {
                    refusal = "the officer cannot be promoted";
                }
                foreach (WarsOfficerTransferCfg cost in Costs(cfg == null ? 0 : cfg.TransferItem))
                {
                    if (cost.Type == GoodsType.NORMAL_MONEY)
                    {
                        silver = cost.Number;
                    }
                    else if (cost.Type == GoodsType.OFFICER)
                    {
                        WarsOfficerCfg want = OfficerCfg(cost.GoodsID);
                        if (materials.Count != cost.Number || materials.Exists(m => m == null || m == officer || m.dock >= 0
                            || (m.officerID != cost.GoodsID && !(OfficerCfg(m.officerID).Job == PHSDB.OfficerData.PositionType.Trainee && OfficerCfg(m.officerID).Rank == want.Rank))))
                        {
                            refusal = "the material officers do not qualify";
                        }
                    }
                }
                if (refusal == null && player.Silver < silver)
                {
                    refusal = "not enough silver";
                }
                if (refusal == null)
                {
                    player.Silver -= silver;
                    player.Officers.RemoveAll(materials.Contains);
                    officer.officerID = cfg.TransferID;
                }
            }
            if (refusal != null)
            {
                session.SendError(SToCEventCode.TransRank, 74, refusal);
                return;
            }
            SendOfficerInfo(session, new[] { officer }, req.costDataIDs);
            session.Send(SToCEventCode.TransRank, new Ans_TransRank { transDataID = officer.dataID });
        }

        /// <summary>BreakOfficerLv: an officer at its level cap moves to the next cap, using up the
        /// items and silver of that stage's cost table.</summary>
        private void OnBreakOfficerLv(ClientSession session, Req_BreakOfficerLv req)
        {
            PlayerState player = session.Player;
            string refusal = null;
            OfficerInfo officer;
            lock (session.Hub.Store.Sync)
            {
                officer = FindOfficer(player, req.dataID);
                WarsOfficerCfg cfg = officer == null ? null : OfficerCfg(officer.officerID);
                if (cfg == null || officer.nowLvBreak >= cfg.LvBreak.Count - 1 || officer.level < cfg.LvBreak[officer.nowLvBreak])
                {
                    refusal = "the officer's cap cannot be raised";
                }
                else
                {
                    List<WarsOfficerTransferCfg> costs = Costs(cfg.LvBreakItem[officer.nowLvBreak]);
                    int silver = costs.Where(c => c.Type == GoodsType.NORMAL_MONEY).Sum(c => c.Number);
                    List<WarsOfficerTransferCfg> items = costs.Where(c => c.Type == GoodsType.ITEM).ToList();
                    if (items.Exists(c => (player.Items.ContainsKey(c.GoodsID) ? player.Items[c.GoodsID] : 0) < c.Number))
                    {
                        refusal = "not enough items";
                    }
                    else if (player.Silver < silver)
                    {
                        refusal = "not enough silver";
                    }
                    else
                    {
                        items.ForEach(c => player.Items[c.GoodsID] -= c.Number);
                        player.Silver -= silver;
                        officer.nowLvBreak++;
                    }
                }
            }
            if (refusal != null)
            {
                session.SendError(SToCEventCode.BreakOfficerLv, 74, refusal);
                return;
            }
            SendOfficerInfo(session, new[] { officer }, new List<int>());
            session.Send(SToCEventCode.BreakOfficerLv, new Ans_BreakOfficerLv { dataID = officer.dataID });
        }

        /// <summary>_2309 (modify officers): Disembark takes the officers off their ships.</summary>
        private void OnModifyOfficer(ClientSession session, Req_ModifyOfficer req)
        {
            List<OfficerInfo> officers;
            lock (session.Hub.Store.Sync)
            {
                officers = req.dataIDs.Select(id => FindOfficer(session.Player, id)).ToList();
                if (req.modifyType == (int)OfficerInventoryPanel.OfficerModifyType.Disembark && !officers.Contains(null))
                {
                    officers.ForEach(o => { o.dock = -1; o.sets = -1; });
                }
                else
                {
                    officers = null;
                }
            }
            if (officers == null)
            {
                session.SendError(SToCEventCode.ModifyOfficer, 74, "no such officers or change");
                return;
            }
            SendOfficerInfo(session, officers, new List<int>());
            session.Send(SToCEventCode.ModifyOfficer, new Ans_NormalReturn { retCode = 0 });
        }

        /// <summary>_2313 (up officer): puts the officer in the slot of the dock's ship, taking off
        /// whoever sat there. Coming from a ship of another (not premium) class, the officer keeps
        /// its skillful above the basic 10 for silver (param 1) or falls back to 10.</summary>
        private void OnUpOfficer(ClientSession session, Req_UpOfficer req)
        {
            PlayerState player = session.Player;
            string refusal = null;
            List<OfficerInfo> changed = new List<OfficerInfo>();
            lock (session.Hub.Store.Sync)
            {
                OfficerInfo officer = FindOfficer(player, req.dataID);
                ShipState ship = req.dockID >= 0 && req.dockID < player.Ships.Count ? player.Ships[req.dockID] : null;
                if (officer == null || ship == null || req.setsID < 0 || OfficerCfg(officer.officerID).Nation != ship.NationID)
                {
                    refusal = "the officer cannot board this ship";
                }
                else
                {
                    Wars_ObjectData last = officer.lastShipClass < 0 ? null : Wars_Values.ShipInfo(officer.lastShipClass);
                    int cost = 0;
                    if (last != null && last.commonType != Wars_ObjectData.CommonType.Premium && officer.lastShipClass != ship.ShipClass)
                    {
                        int perPoint = Convert.ToInt32(CfgMgr.Instance.GetFromUniqueDic<GlobalSettingCfg>(CfgType.GlobalSetting, 6).Value);
                        cost = req.param == 1 ? Math.Max(0, (officer.skilful - 10) * perPoint) : 0;
                        if (req.param != 1)
                        {
                            officer.skilful = Math.Min(officer.skilful, 10);
                        }
                    }
                    if (player.Silver < cost)
                    {
                        refusal = "not enough silver";
                    }
                    else
                    {
                        player.Silver -= cost;
                        foreach (OfficerInfo seated in player.Officers.Where(o => o.dock == req.dockID && o.sets == req.setsID && o != officer))
                        {
                            seated.dock = -1;
                            seated.sets = -1;
                            changed.Add(seated);
                        }
                        officer.dock = req.dockID;
                        officer.sets = req.setsID;
                        officer.upType = req.upType;
                        officer.lastShipClass = ship.ShipClass;
                        changed.Add(officer);
                    }
                }
            }
            if (refusal != null)
            {
                session.SendError(SToCEventCode.UpOfficer, 74, refusal);
                return;
            }
            SendOfficerInfo(session, changed, new List<int>());
            session.Send(SToCEventCode.UpOfficer, new Ans_NormalReturn { retCode = 0 });
        }

        /// <summary>Draw_Req: spends the draw's tickets and gives DrawCount goods picked at random
        /// from its pool (officers join the player's officers, items the inventory).</summary>
        private void OnDraw(ClientSession session, Req_Draw req)
        {
            PlayerState player = session.Player;
            WarsDrawCfg draw = CfgMgr.Instance.GetFromUniqueDic<WarsDrawCfg>(CfgType.WarsDraw, req.drawID);
            List<WarsRandomPackageGoodsCfg> pool = draw == null ? null : CfgMgr.Instance.GetFromMultipleDic<WarsRandomPackageGoodsCfg>(CfgType.WarsRandomPackageGoods, draw.PoolID);
            if (pool == null)
            {
                session.SendError(SToCEventCode.Draw_Ans, 74, "no draw " + req.drawID);
                return;
            }
            Ans_Draw answer = new Ans_Draw { drawID = draw.ID };
            List<OfficerInfo> added = new List<OfficerInfo>();
            lock (session.Hub.Store.Sync)
            {
                int tickets;
                player.Tickets.TryGetValue(draw.DrawType, out tickets);
                if (tickets < draw.CostNum)
                {
                    answer = null;
                }
                else
                {
                    player.Tickets[draw.DrawType] = tickets - draw.CostNum;
                    for (int i = 0; i < draw.DrawCount; i++)
                    {
                        WarsRandomPackageGoodsCfg goods;
                        lock (m_DrawRandom)
                        {
                            goods = pool[m_DrawRandom.Next(pool.Count)];
                        }
                        answer.goodsInfo.Add(new GoodsInfo { goodsID = goods.GoodsID, goodsType = (int)goods.Type, goodsNum = goods.Number });
                        if (goods.Type == GoodsType.OFFICER)
                        {
                            OfficerInfo officer = new OfficerInfo { dataID = player.NextOfficerID++, officerID = goods.GoodsID, level = 1, skilful = 10, dock = -1, lastShipClass = -1, sets = -1 };
                            player.Officers.Add(officer);
                            added.Add(officer);
                        }
                        else
                        {
                            int have;
                            player.Items.TryGetValue(goods.GoodsID, out have);
                            player.Items[goods.GoodsID] = have + goods.Number;
                        }
                    }
                    answer.isBagFull = player.Officers.Count >= OfficerCapacity;
                }
            }
            if (answer == null)
            {
                session.SendError(SToCEventCode.Draw_Ans, draw.DrawType == 1 ? 2261 : 2262, "not enough tickets");
                return;
            }
            SendOfficerInfo(session, added, new List<int>());
            session.Send(SToCEventCode.Draw_Ans, answer);
        }
    }
}
