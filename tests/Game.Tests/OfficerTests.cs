/*
 * Drives the officer screens from the lobby: the ID card with its detail, upgrade and level-break
 * tabs, the material picker, the ship's officer slots, and the store's pool and draws. Each test
 * enters the lobby through EnterLobbyWithOfficers, sometimes reshaping the PlayerState first, then
 * clicks through the panels. It checks three sides at once: UI texts and objects, the player in
 * m_Player, and the client copy in Wars_Values.p_data. Server results arrive later and are awaited
 * with Until, while client-side refusals are asserted straight after the click.
 */
using System;
using System.Linq;
using GameServerStandIn;
using MsgClass;
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The officer panels, reached from the lobby of the example's Menu scene.</summary>
    public class OfficerTests : LoginSceneTest
    {
        /// <summary>
        /// Path prefixes for the ID card body, its material picker and the pool panel. Trimming the
        /// slash names the panel object itself.
        /// </summary>
        private const string Card = "UIManager/IDCardPanel/Body/";
        private const string Select = "UIManager/IDCardPanel/SelectMaterial/";
        private const string Pool = "UIManager/OfficerPoolPanel/";

        /// <summary>The lobby, once the player's officers have arrived.</summary>
        private void EnterLobbyWithOfficers(Action<PlayerState> setUp = null)
        {
            // setUp is handed on to EnterLobby to adjust the PlayerState. The wait on OfficerDic
            // makes sure the client holds the officer list before any panel is opened.
            EnterLobby(setUp);
            Until(() => Wars_Values.p_data.OfficerDic.Count > 0, "the officers");
        }

        private static string Toast
        {
            // The text of the ErrorMessage toast, where short refusals and confirmations appear.
            get { return Text("ErrorMessage/Root/Text"); }
        }

        private OfficerInfo Officer(int dataID)
        {
            // Looks up the officer in m_Player by dataID. List.Find gives null when none matches,
            // which the tests use to see that a material was consumed.
            return m_Player.Officers.Find(o => o.dataID == dataID);
        }

        /// <summary>Opens the ID card of the n-th officer of the inventory.</summary>
        private static void OpenCard(int n)
        {
            Click("UIManager/MainMenuPanel/Officers");
            // Inventory cards are named Card0, Card1 and so on, so n picks the n-th one.
            Click("UIManager/OfficerInventoryPanel/Grid/Card" + n);
        }

        private static OfficerIcon[] Cards(string parent)
        {
            // GetComponentsInChildren without arguments skips inactive objects and includes the
            // parent itself.
            return Obj(parent).GetComponentsInChildren<OfficerIcon>();
        }

        [Fact]
        public void The_card_shows_the_officer_switches_tabs_and_closes()
        {
            EnterLobbyWithOfficers();
            OpenCard(0);
            // Officer 1 starts at level 10 of a cap of 10, so the level shows yellow with the cap
            // after it. Property2 is absent, and neither GoShip nor ForMaterial shows for this
            // officer.
            Assert.Equal("Level: <color=yellow>10</color><color=white>/10</color>", Text(Card + "Detail/Level"));
            Assert.Equal("900/900", Text(Card + "Detail/Exp"));
            Assert.Equal("40/100", Text(Card + "Detail/Skillful"));
            Assert.Equal(Str(2138) + " <color=white>Light cruiser</color>", Text(Card + "Detail/SkillfulShip"));
            Assert.Equal("Job: <color=white>Captain</color>", Text(Card + "Detail/Job"));
            Assert.Equal("Accuracy: <color=white>+6.80%</color>", Text(Card + "Detail/Property0/Value"));
            Assert.Equal("Quality: <color=#D63ACFFF>A</color>", Text(Card + "Detail/Property0/Quality"));
            Assert.Null(Obj(Card + "Detail/Property2"));
            Assert.Equal("Steady Aim", Text(Card + "Detail/Skill/Name"));
            Assert.Null(Obj(Card + "Detail/GoShip"));
            Assert.Null(Obj(Card + "Detail/ForMaterial"));

            // The Upgrade tab replaces Detail and previews the promotion: accuracy from 6.80% to
            // 10.70%, the skill becoming Rapid Fire, and a cost of 200. The LvBreak tab raises the
            // cap to 20 and needs 2 of an item the player owns 3 of.
            Click(Card + "UpgradeTab");
            Assert.Null(Obj(Card + "Detail"));
            Assert.Equal("Accuracy: <color=white>+6.80%</color><color=white> >> +10.70%</color>", Text(Card + "Upgrade/Property0/Value"));
            Assert.Equal("Rapid Fire", Text(Card + "Upgrade/SkillInfo/AfterSkill/Name"));
            Assert.Equal(Str(2096), Text(Card + "Upgrade/SkillInfo/AfterSkill/Extra"));
            Assert.Equal("200", Text(Card + "Upgrade/Cost"));
            Click(Card + "LvBreakTab");
            Assert.Equal("20", Text(Card + "LvBreak/After"));
            Assert.Equal("3/2", Text(Card + "LvBreak/Material0/Num"));
            // Close goes back to the inventory, not the lobby.
            Click(Card + "Close");
            Assert.Null(Obj(Card.TrimEnd('/')));
            Assert.NotNull(Obj("UIManager/OfficerInventoryPanel"));
        }

        [Fact]
        public void Promotion_uses_the_chosen_material_and_silver_and_reopens_the_promoted_officer()
        {
            EnterLobbyWithOfficers();
            OpenCard(0);
            Click(Card + "UpgradeTab");
            // With no material chosen, Confirm is refused at once with Str(2250).
            Click(Card + "Upgrade/Confirm");
            Assert.Equal(Str(2250), Toast);
            // Material0 opens the picker; the one owned candidate is picked and confirmed, giving
            // 1/1 selected.
            Click(Card + "Upgrade/Material0");
            Click(Select + "Owned/Grid/Card(Clone)");
            Click(Select + "Confirm");
            Assert.Equal("1/1", Text(Card + "Upgrade/Selected"));
            Click(Card + "Upgrade/Confirm");
            // The card reopens on the promoted officer once the server answers. 1000 silver minus
            // the 200 cost leaves 800 on both sides. Officer 1 becomes 1101, officer 2 is gone as
            // material, and the upgrade tab no longer shows.
            Until(() => Obj(Card.TrimEnd('/')) != null, "the promoted officer");
            Assert.Equal(Str(2135), Toast);
            Assert.Null(Box);
            Assert.Equal(1101, Officer(1).officerID);
            Assert.Null(Officer(2));
            Assert.Equal(800, m_Player.Silver);
            Assert.Equal(800, Wars_Values.p_data.p_moneyN);
            Assert.False(Wars_Values.p_data.OfficerDic.ContainsKey(2));
            Assert.Equal("Rapid Fire", Text(Card + "Detail/Skill/Name"));
            Assert.Null(Obj(Card + "UpgradeTab"));
            // The inventory now holds 1002, 1101 and 1900. The ids are sorted before comparing, so
            // grid order is not checked.
            Assert.Equal(new[] { 1002, 1101, 1900 }, Cards("UIManager/OfficerInventoryPanel/Grid").Select(c => c.GetOfficerID()).OrderBy(id => id));
        }

        [Fact]
        public void Promotion_checks_owned_material_then_silver_before_asking_the_server()
        {
            // Removing officers 2 and 3 leaves nothing to use as material, which is refused with
            // Str(2249).
            EnterLobbyWithOfficers(p => p.Officers.RemoveAll(o => o.dataID == 2 || o.dataID == 3));
            OpenCard(0);
            Click(Card + "UpgradeTab");
            Click(Card + "Upgrade/Confirm");
            Assert.Equal(Str(2249), Toast);
            Click(Card + "Close");

            // Only the client changes here: 100 silver and a client-only officer 9 of id 1900 for
            // the picker to offer. The material is chosen, but 100 is below the 200 cost, so
            // Str(107) comes at once. The server's officer 1 stays 1001, showing no request went
            // out.
            Wars_Values.p_data.p_moneyN = 100;
            Wars_Values.p_data.OfficerDic[9] = new WarsOfficerInfo();
            Wars_Values.p_data.OfficerDic[9].SetItem(1900, 9, 1, 0, 0, 10, -1, -1, 0, -1);
            Click("UIManager/OfficerInventoryPanel/Grid/Card0");
            Click(Card + "UpgradeTab");
            Click(Card + "Upgrade/Material0");
            Click(Select + "Owned/Grid/Card(Clone)");
            Click(Card + "Upgrade/Confirm");
            Assert.Equal(Str(107), Toast);
            Assert.Equal(1001, Officer(1).officerID);
        }

        [Fact]
        public void Material_picker_lists_candidates_and_toggles_up_to_the_required_number()
        {
            // Officer 8 is a second 1001, docked on ship 0 in set 2.
            EnterLobbyWithOfficers(p => p.Officers.Add(new OfficerInfo { dataID = 8, officerID = 1001, level = 1, dock = 0, sets = 2 }));
            OpenCard(0);
            Click(Card + "UpgradeTab");
            Click(Card + "Upgrade/Material0");
            Assert.Equal("Select 1 officers as material", Text(Select + "Title"));
            OfficerIcon[] icons = Cards(Select + "Owned/Grid").Where(i => i.name == "Card(Clone)").ToArray();
            // OrderBy is stable, so sorting on i == 3 only moves officer 3 to the end. Candidates
            // 2 and 8 must appear in that order, with 3 anywhere.
            Assert.Equal(new[] { 2, 8, 3 }, icons.Select(i => i.GetServerID()).OrderBy(i => i == 3).ToArray());
            OfficerIcon docked = icons.First(i => i.GetServerID() == 8);
            OfficerIcon spare = icons.First(i => i.GetServerID() == 2);
            OfficerIcon trainee = icons.First(i => i.GetServerID() == 3);

            // Clicking docked officer 8 is refused with Str(2273). Spare officer 2 gets selected,
            // and because only one material is required, the trainee click leaves the selection at
            // 2 alone.
            Assert.True(Engine.Click(docked.gameObject));
            Assert.Equal(Str(2273), Toast);
            Assert.True(Engine.Click(spare.gameObject));
            Assert.True(Engine.Click(trainee.gameObject));
            Assert.Equal(new[] { 2 }, UIManager.ins.GetCompByName<IDCardPanel>("IDCardPanel").SelectMUI.SelectedCardServerID.ToArray());
            Assert.Equal("Captain 1001", Text(Card + "Upgrade/Material0/Name"));

            // Reopened, the picker keeps the choice, and one click deselects.
            Click(Select + "Close");
            Assert.Null(Obj(Select));
            Click(Card + "Upgrade/Material0");
            Assert.True(spare.m_SelectedObj.activeSelf);
            Assert.True(Engine.Click(spare.gameObject));
            Assert.Empty(UIManager.ins.GetCompByName<IDCardPanel>("IDCardPanel").SelectMUI.SelectedCardServerID);
            // Deselecting leaves zero of one, and the count turns red.
            Assert.Equal("<color=red>0</color>/1", Text(Card + "Upgrade/Selected"));
        }

        [Fact]
        public void A_trainee_being_promoted_is_not_its_own_material()
        {
            EnterLobbyWithOfficers();
            // Officer 3 is given a promotion of its own and opened from inventory card 2. Its
            // picker then offers officers 1 and 2 but never 3 itself.
            WarsOfficerInfo trainee = Wars_Values.p_data.OfficerDic[3];
            trainee.RankLimit = 2;
            trainee.TransferID = 1101;
            trainee.TransferItem = 1;
            OpenCard(2);
            Click(Card + "UpgradeTab");
            Click(Card + "Upgrade/Material0");
            Assert.Equal(new[] { 1, 2 }, Cards(Select + "Owned/Grid").Where(i => i.name == "Card(Clone)").Select(i => i.GetServerID()).OrderBy(i => i));
        }

        [Fact]
        public void Without_owned_material_the_picker_shows_the_officers_that_would_qualify()
        {
            EnterLobbyWithOfficers(p => p.Officers.RemoveAll(o => o.dataID == 2 || o.dataID == 3));
            OpenCard(0);
            Click(Card + "UpgradeTab");
            Click(Card + "Upgrade/Material0");
            // With no owned material the Owned list is absent. The None grid shows the officer ids
            // that would qualify, 1001 and 1900, with their level texts hidden.
            Assert.Null(Obj(Select + "Owned"));
            Assert.Equal(Str(2279), Text(Select + "None/NoMaterial"));
            OfficerIcon[] icons = Cards(Select + "None/Grid");
            Assert.Equal(new[] { 1001, 1900 }, icons.Select(i => i.GetOfficerID()).ToArray());
            Assert.All(icons, i => Assert.False(i.m_LvText.gameObject.activeSelf));
        }

        [Fact]
        public void A_level_break_uses_items_and_silver_closes_its_box_and_reopens_the_card()
        {
            EnterLobbyWithOfficers();
            OpenCard(0);
            Click(Card + "LvBreakTab");
            // The break spends items and silver. 3 items minus the 2 needed leaves 1, and 1000
            // silver minus 300 leaves 700. nowLvBreak becomes 1 and the level shows 10/20.
            Click(Card + "LvBreak/Confirm");
            Until(() => Obj(Card.TrimEnd('/')) != null, "the officer after the break");
            Assert.Null(Box);
            Assert.Equal(Str(2281), Toast);
            Assert.Equal(1, Officer(1).nowLvBreak);
            Assert.Equal(1, m_Player.Items[5001]);
            Assert.Equal(700, m_Player.Silver);
            Assert.Equal("Level: <color=white>10/20</color>", Text(Card + "Detail/Level"));

            // The next break needs 4 items but only 1 is left, so Confirm is refused with
            // Str(2248) right after the click.
            Click(Card + "LvBreakTab");
            Assert.Equal("1/4", Text(Card + "LvBreak/Material0/Num"));
            Click(Card + "LvBreak/Confirm");
            Assert.Equal(Str(2248), Toast);
        }

        [Fact]
        public void A_level_break_below_the_cap_is_refused_on_the_card()
        {
            // With officer 1 at level 9 under a cap of 10, the level shows red and the break is
            // refused with Str(2251).
            EnterLobbyWithOfficers(p => Officer(1).level = 9);
            OpenCard(0);
            Click(Card + "LvBreakTab");
            Assert.Equal("<color=red>9</color>/10", Text(Card + "LvBreak/Level"));
            Click(Card + "LvBreak/Confirm");
            Assert.Equal(Str(2251), Toast);
        }

        [Fact]
        public void An_empty_slot_boards_an_officer_from_another_ship_keeping_its_skillful_for_silver()
        {
            EnterLobbyWithOfficers();
            Click("UIManager/MainMenuPanel/ShipOfficers");
            // The ship panel shows the Destroyer with Slot1 empty. Clicking the empty slot opens
            // the inventory with three candidates, and their cards carry no UpgradeTab.
            Assert.Equal("Destroyer", Text("UIManager/ShipOfficerPanel/Ship"));
            Assert.Null(Obj("UIManager/ShipOfficerPanel/Slot1/Info"));
            Click("UIManager/ShipOfficerPanel/Slot1");
            Assert.Equal(3, Cards("UIManager/OfficerInventoryPanel/Grid").Length);
            Click("UIManager/OfficerInventoryPanel/Grid/Card0");
            Assert.Null(Obj(Card + "UpgradeTab"));
            // Boarding officer 1 asks whether to keep its skillful of 40 for 150 silver. Keep
            // leaves skilful at 40 and silver at 850 (1000 minus 150), puts officer 1 in dock 0
            // set 1, and closes the inventory.
            Click(Card + "Detail/Aboard");
            Assert.Equal("Skillful 40: Cost 150", Text("UIManager/IDCardPanel/SkillfulWarning/Content"));
            Click("UIManager/IDCardPanel/SkillfulWarning/Keep");
            Until(() => Obj("UIManager/ShipOfficerPanel/Slot1/Info") != null, "the boarded officer");
            Assert.Null(Box);
            Assert.Null(Obj("UIManager/OfficerInventoryPanel"));
            Assert.Null(Obj("UIManager/ReturnPanel"));
            Assert.Equal(0, Officer(1).dock);
            Assert.Equal(1, Officer(1).sets);
            Assert.Equal(40, Officer(1).skilful);
            Assert.Equal(850, m_Player.Silver);
            Assert.Equal("40/100", Text("UIManager/ShipOfficerPanel/Slot1/Info/Skillful"));
        }

        [Fact]
        public void Boarding_without_keeping_the_skillful_resets_it_for_free()
        {
            EnterLobbyWithOfficers();
            Click("UIManager/MainMenuPanel/ShipOfficers");
            Click("UIManager/ShipOfficerPanel/Slot2");
            Click("UIManager/OfficerInventoryPanel/Grid/Card0");
            Click(Card + "Detail/Aboard");
            // Reset costs nothing: silver stays 1000 and skilful drops to 10.
            Click("UIManager/IDCardPanel/SkillfulWarning/Reset");
            Until(() => Obj("UIManager/ShipOfficerPanel/Slot2/Info") != null, "the boarded officer");
            Assert.Equal(10, Officer(1).skilful);
            Assert.Equal(1000, m_Player.Silver);
        }

        [Fact]
        public void A_filled_slot_removes_and_inspects_its_officer()
        {
            EnterLobbyWithOfficers();
            Click("UIManager/MainMenuPanel/ShipOfficers");
            // Slot0 holds officer 4 at level 5 of 10 with 120 of 500 exp. Clicking a filled slot
            // does not open the inventory.
            Assert.Equal("Level: <color=white>5/10</color>", Text("UIManager/ShipOfficerPanel/Slot0/Info/Lv"));
            Assert.Equal("120/500", Text("UIManager/ShipOfficerPanel/Slot0/Info/Exp"));
            Assert.Equal("Gun damage: <color=white>+4.80%</color>", Text("UIManager/ShipOfficerPanel/Slot0/Info/Property0/Value"));
            Click("UIManager/ShipOfficerPanel/Slot0");
            Assert.Null(Obj("UIManager/OfficerInventoryPanel"));

            // Detail opens the card with neither GoShip nor Aboard.
            Click("UIManager/ShipOfficerPanel/Slot0/Detail");
            Assert.Equal("Level: <color=white>5/10</color>", Text(Card + "Detail/Level"));
            Assert.Null(Obj(Card + "Detail/GoShip"));
            Assert.Null(Obj(Card + "Detail/Aboard"));
            Click(Card + "Close");

            // Remove sets officer 4's dock to -1 on the server. Once the slot redraws empty, its
            // Remove button is gone too.
            Click("UIManager/ShipOfficerPanel/Slot0/Remove");
            Until(() => Obj("UIManager/ShipOfficerPanel/Slot0/Info") == null, "the emptied slot");
            Assert.Null(Box);
            Assert.Equal(-1, Officer(4).dock);
            Assert.Null(Obj("UIManager/ShipOfficerPanel/Slot0/Remove"));
        }

        [Fact]
        public void An_officer_on_a_ship_goes_to_its_ship()
        {
            EnterLobbyWithOfficers();
            // Inventory card 3 is an officer on a ship. GoShip closes the card and the inventory
            // and shows the ship panel with Slot0 filled.
            OpenCard(3);
            Click(Card + "Detail/GoShip");
            Assert.Null(Obj(Card.TrimEnd('/')));
            Assert.NotNull(Obj("UIManager/ShipOfficerPanel/Slot0/Info"));
            Assert.Null(Obj("UIManager/OfficerInventoryPanel"));
        }

        [Fact]
        public void A_level_break_redraws_only_the_slot_of_its_officer()
        {
            // Officer 4 in Slot0 is raised to its cap of 10, and officer 1 is placed in Slot1,
            // also at its cap.
            EnterLobbyWithOfficers(p =>
            {
                Officer(4).level = 10;
                Officer(1).dock = 0;
                Officer(1).sets = 1;
            });
            Click("UIManager/MainMenuPanel/ShipOfficers");
            Assert.Equal("900/900", Text("UIManager/ShipOfficerPanel/Slot1/Info/Exp"));
            Click("UIManager/ShipOfficerPanel/Slot0/Detail");
            Click(Card + "LvBreakTab");
            Click(Card + "LvBreak/Confirm");
            Until(() => Obj(Card.TrimEnd('/')) != null, "the officer after the break");
            // Only Slot0 is redrawn after officer 4's break, now at 10/20 with 120/1000 exp. Slot1
            // keeps its yellow capped level and 900/900.
            Assert.Equal("Level: <color=white>10/20</color>", Text("UIManager/ShipOfficerPanel/Slot0/Info/Lv"));
            Assert.Equal("120/1000", Text("UIManager/ShipOfficerPanel/Slot0/Info/Exp"));
            Assert.Equal("Level: <color=yellow>10</color><color=white>/10</color>", Text("UIManager/ShipOfficerPanel/Slot1/Info/Lv"));
            Assert.Equal("900/900", Text("UIManager/ShipOfficerPanel/Slot1/Info/Exp"));
        }

        [Fact]
        public void The_store_shows_a_pool_draws_from_it_and_shows_the_pool_again()
        {
            EnterLobbyWithOfficers();
            // The store shows 2 tickets. Pool opens with Str(2256) and no Bottom bar, listing
            // officers 1001, 1002 and 1900 and one item whose name and number join to ITEM 5001.
            Click("UIManager/MainMenuPanel/Store");
            Assert.Equal("2", Text("UIManager/GameStorePanel/Tickets"));
            Click("UIManager/GameStorePanel/Pool");
            Assert.Equal(Str(2256), Text(Pool + "Title"));
            Assert.Null(Obj(Pool + "Bottom"));
            Assert.Equal(new[] { 1001, 1002, 1900 }, Cards(Pool + "Grid").Select(i => i.GetOfficerID()).ToArray());
            Assert.Equal(new[] { "ITEM 5001" }, Obj(Pool + "Grid").GetComponentsInChildren<AttachmentIcon>().Select(i => i.m_NameText.text + i.m_NumText.text).ToArray());
            Click(Pool + "Close");

            // Draw spends one ticket on the server and in the shown count. The pool panel then
            // shows the result mode with Str(2257), the Bottom bar and its again label. Two
            // results show in all, officers and items together, and the client's officer count
            // matches the server's.
            Click("UIManager/GameStorePanel/Draw");
            Until(() => Obj(Pool + "Bottom") != null, "the draw's result");
            Assert.Null(Box);
            Assert.Equal(Str(2257), Text(Pool + "Title"));
            Assert.Equal("Draw 2 again", Text(Pool + "Bottom/Again/Text"));
            Assert.Equal(1, m_Player.Tickets[1]);
            Assert.Equal("1", Text("UIManager/GameStorePanel/Tickets"));
            int shown = Cards(Pool + "Grid").Length + Obj(Pool + "Grid").GetComponentsInChildren<AttachmentIcon>().Length;
            Assert.Equal(2, shown);
            Assert.Equal(m_Player.Officers.Count, Wars_Values.p_data.OfficerDic.Count);
            Click(Pool + "Bottom/Confirm");

            // Opened again from the store, the pool lists its three officers rather than the
            // draw's results.
            Click("UIManager/GameStorePanel/Pool");
            Assert.Equal(3, Cards(Pool + "Grid").Length);
        }

        [Fact]
        public void A_pool_officer_opens_on_the_card_without_actions()
        {
            EnterLobbyWithOfficers();
            Click("UIManager/MainMenuPanel/Store");
            Click("UIManager/GameStorePanel/Pool");
            // The second pool card opens on the card with the Gunner job, with neither DetailTab
            // nor Aboard.
            Assert.True(Engine.Click(Cards(Pool + "Grid")[1].gameObject));
            Assert.Equal("Job: <color=white>Gunner</color>", Text(Card + "Detail/Job"));
            Assert.Null(Obj(Card + "DetailTab"));
            Assert.Null(Obj(Card + "Detail/Aboard"));
        }

        [Fact]
        public void Drawing_again_without_tickets_offers_them_and_the_store_answers_unpaid()
        {
            EnterLobbyWithOfficers(p => p.Tickets[1] = 1);
            Click("UIManager/MainMenuPanel/Store");
            Click("UIManager/GameStorePanel/Draw");
            Until(() => Obj(Pool + "Bottom") != null, "the draw's result");
            // With one ticket the draw leaves none, seen on the client as drawItemNum 0. Again is
            // then refused with Str(2261), and the purchase panel offers the Recruit ticket.
            Until(() => Wars_Values.p_data.DrawInfoDic[1].drawItemNum == 0, "the spent ticket");
            Click(Pool + "Bottom/Again");
            Assert.Equal(Str(2261), Toast);
            Assert.Equal("Recruit ticket", Text("UIManager/ConfirmBuyPanel/Name"));
            // Buy hands recruit_ticket to the Purchaser and shows Str(2290), but the server's
            // tickets stay at 0. A later draw from the store is therefore refused by the server
            // with Str(2261).
            Click("UIManager/ConfirmBuyPanel/Buy");
            Assert.Equal("recruit_ticket", Purchaser.Instance.Requests.Last());
            Assert.Equal(Str(2290), Box);
            Assert.Equal(0, m_Player.Tickets[1]);

            Click("MessageBox/Root/Ok");
            Click(Pool + "Close");
            Click("UIManager/GameStorePanel/Draw");
            Until(() => Box == Str(2261), "the server's refusal");
        }

        [Fact]
        public void Drawing_again_with_tickets_draws_and_closing_with_full_quarters_says_so()
        {
            // Officers 5 and 6 are added with NextOfficerID set to 7, so drawn officers get
            // dataIDs past them. Two tickets pay for the first draw and the one through Again.
            EnterLobbyWithOfficers(p =>
            {
                p.Tickets[1] = 2;
                p.Officers.Add(new OfficerInfo { dataID = 5, officerID = 1002, level = 1, dock = -1, sets = -1 });
                p.Officers.Add(new OfficerInfo { dataID = 6, officerID = 1002, level = 1, dock = -1, sets = -1 });
                p.NextOfficerID = 7;
            });
            Click("UIManager/MainMenuPanel/Store");
            Click("UIManager/GameStorePanel/Draw");
            Until(() => Obj(Pool + "Bottom") != null, "the draw's result");
            Until(() => Wars_Values.p_data.DrawInfoDic[1].drawItemNum == 1, "the spent ticket");
            Click(Pool + "Bottom/Again");
            Until(() => m_Player.Tickets[1] == 0 && Box == null, "the second draw");
            // After both draws, Close shuts the pool and the toast shows Str(2260).
            Click(Pool + "Close");
            Assert.Null(Obj(Pool));
            Assert.Equal(Str(2260), Toast);
        }
    }
}
