/*
 * Checks the battle's skills through the messages that drive them. SkillTests builds a bare battle
 * UI, message boxes, audio and a player ship in seat 3, builds a skill panel with
 * BattleSkills.Build, and then feeds StoC_UseSkill messages through Phase in the form a received
 * server message takes. It reads each SkillTrigger back from SkillSystem.Ins and records the
 * events it hears through MesgerEvent. Time is advanced with Run, so the wind-up, acting and
 * cooldown clocks can be traced second by second. SkillServerTests instead enters a full battle
 * against the test server, presses the skill icons and keys, and collects the server's refusals of
 * CL_UseSkill requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using LitJson;
using MsgClass;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The battle's skills as the battle scene holds them, driven by the server's word on each skill.</summary>
    public class SkillTests : SceneTest
    {
        private const int Seat = 3;
        /// <summary>
        /// The player's ship in seat 3, also set as NFLSceneManager's player and observer. The
        /// tests use Seat + 1 to stand for another ship's skills.
        /// </summary>
        private readonly Wars_ShipLocalValue m_Ship;
        /// <summary>
        /// The panel from the latest Battle call, read by the tests that look at icons and the
        /// wind-up bar.
        /// </summary>
        private BattleSkillPanel m_Panel;

        public SkillTests()
        {
            Application.platform = RuntimePlatform.WindowsPlayer;
            Sounds();
            // The battle UI and the player's ship, as the battle scene builds them.
            Make("UIManager", null, typeof(UIManager));
            GameObject box = Make("MessageBox");
            // The box is kept inactive while its references are assigned, so the component's Awake
            // and OnEnable run only when it is switched on, with the fields already set.
            box.SetActive(false);
            MessageBox messages = box.AddComponent<MessageBox>();
            messages.m_RootObj = Make("Root", box.transform);
            messages.m_OkBtn = Make("Ok", box.transform);
            messages.m_CancelBtn = Make("Cancel", box.transform);
            box.SetActive(true);
            ErrorMessage toast = Make("ErrorMessage", null, typeof(ErrorMessage)).GetComponent<ErrorMessage>();
            // Gives ErrorMessage a root and a Text to write into.
            toast.m_RootObj = Make("Root", toast.transform);
            toast.m_MsgText = Make("Text", toast.m_RootObj.transform, typeof(Text)).GetComponent<Text>();
            m_Ship = Make("PlayerShip", null, typeof(Wars_ShipLocalValue)).GetComponent<Wars_ShipLocalValue>();
            m_Ship.seatID = Seat;
            NFLSceneManager.player = NFLSceneManager.observer = m_Ship;
        }

        /// <summary>The audio toolkit with the skills' sounds (what the kept scene objects hold).</summary>
        internal static void Sounds()
        {
            GameObject audio = Make("AudioController");
            // Kept inactive while its categories are filled in, as with the message box.
            audio.SetActive(false);
            AudioController controller = audio.AddComponent<AudioController>();
            string[] names = { "Click2", "Acceleration_loading", "Super_detection", "Precision_shooting", "Pull_cigarette", "Spin", "Torpedo_loading" };
            // All seven sounds share one 2D category; only Spin loops, so it keeps playing until
            // its skill stops it.
            controller.AudioCategories = new[] { new AudioCategory { Name = "2D", AudioItems = names.Select(n => new AudioItem { Name = n, Loop = n == "Spin" }).ToArray() } };
            audio.SetActive(true);
            Make("SourceManager", null, typeof(SourceManager3));
        }

        private void Battle(params int[] skills)
        {
            // Builds the skill panel for the player's ship under the UI manager with the given
            // skill IDs. After it, Skill returns handlers for those IDs without a separate
            // RegisterSkillType call.
            m_Panel = BattleSkills.Build(m_Ship, UIManager.ins.transform, skills);
        }

        /// <summary>The server's word that the seat's skill enters the phase.</summary>
        private static void Phase(int seat, int skill, SkillPhase phase)
        {
            // The phase travels as its int value inside JSON, the same form as a message from the
            // server, so the skill system's own StoC_UseSkill handling does the work.
            Ans_UseSkill ans = new Ans_UseSkill { seatID = seat, skillID = skill, phase = (int)phase };
            EventClass.Dispatch(new SessionData(SToCEventCode.StoC_UseSkill, JsonMapper.ToJson(ans)));
        }

        private static SkillTrigger Skill(int seat, int skill)
        {
            return SkillSystem.Ins.GetSkill(seat, skill);
        }

        private static List<object> Listen<T>(MesgerEvent.EventEnum evt)
        {
            // Records each argument the event sends. The handler is never removed, so the list
            // only grows for the rest of the test.
            List<object> got = new List<object>();
            MesgerEvent.AddEvent<T>(evt, a => got.Add(a));
            return got;
        }

        [Fact]
        public void Skill_system_keeps_one_handler_per_seat_and_skill_of_the_configs_type()
        {
            // Before RegisterSkillType, the lookup returns null and logs a prompt instead of
            // creating a handler.
            Assert.Null(Skill(Seat, 104));
            Assert.Contains(Debug.Messages, m => m.Value.Contains("Please Input SkillIDForType"));
            SkillSystem.Ins.RegisterSkillType();
            SkillTrigger rapid = Skill(Seat, 104);
            Assert.IsType<RapidMercedes>(rapid);
            // The same seat and skill always give the same instance. Another seat gets its own,
            // carrying that seat as Setid. An ID with no configured type gives null.
            Assert.Same(rapid, Skill(Seat, 104));
            Assert.NotSame(rapid, Skill(Seat + 1, 104));
            Assert.Equal(Seat + 1, Skill(Seat + 1, 104).Setid);
            Assert.IsType<WaterSurface_Observe>(Skill(Seat, 115));
            Assert.Null(Skill(Seat, 999));
        }

        [Fact]
        public void A_skill_winds_up_acts_stops_and_cools_down_on_its_three_clocks()
        {
            Battle(114);
            List<object> stops = Listen<SkillTrigger>(MesgerEvent.EventEnum.Precision_shotStop);
            SkillTrigger shot = Skill(Seat, 114);
            // Seat 3 starts winding up 114 at time 0, and the cooldown clock already covers the
            // whole 62 s cycle: 2 s of wind-up, 10 s of action and 50 s of cooldown proper.
            Phase(Seat, 114, SkillPhase.Guid);
            Assert.True(shot.IsInGuide());
            Assert.True(shot.IsCD());
            Assert.False(shot.IsCanPlay());
            Assert.Equal(62, shot.SkillCDTime, 3);

            Run(2f);
            Assert.False(shot.IsInGuide());
            // After the 2 s wind-up, 60 s remain.
            Assert.Equal(60, shot.SkillCDTime, 3);
            Phase(Seat, 114, SkillPhase.Play);
            Assert.Equal(10f, shot.KeepTime);
            Run(4f);
            Assert.Equal(6, shot.KeepTime, 3);
            Run(6f);
            Assert.Equal(0f, shot.KeepTime);
            // After 10 s of action, the cooldown phase fires Precision_shotStop once, and 62 - 2 -
            // 10 = 50 s remain.
            Phase(Seat, 114, SkillPhase.CD);
            Assert.Single(stops);
            Assert.True(shot.IsCD());
            Assert.Equal(50, shot.SkillCDTime, 3);

            Run(50.1f);
            Assert.False(shot.IsCD());
            Assert.True(shot.IsCanPlay());
        }

        [Fact]
        public void The_servers_word_that_a_skill_is_ready_ends_its_cooldown_at_once()
        {
            Battle(114);
            SkillTrigger shot = Skill(Seat, 114);
            List<float> ended = new List<float>();
            // When the server's CanPlay ends the cooldown at 1 s, TimeTickCDOver is not called,
            // even after the other 61 s would have run out.
            shot.TimeTickCDOver = t => ended.Add(t);
            Phase(Seat, 114, SkillPhase.Guid);
            Run(1f);
            Phase(Seat, 114, SkillPhase.CanPlay);
            Assert.False(shot.IsCD());
            Run(62f);
            Assert.Empty(ended);
        }

        [Fact]
        public void Skills_of_the_players_own_ship_play_only_for_its_seat_with_event_and_sound()
        {
            Battle(113, 104, 102);
            List<object> filling = Listen<SkillTrigger>(MesgerEvent.EventEnum.Accelerated_fillingPlay);
            List<object> rapid = Listen<int>(MesgerEvent.EventEnum.RapidMercedesPlay);
            List<object> rapidStop = Listen<int>(MesgerEvent.EventEnum.RapidMercedesStop);
            List<object> torpedo = new List<object>();
            MesgerEvent.AddEvent<int, SkillTrigger>(MesgerEvent.EventEnum.TorpedoFilled, (seat, skill) => torpedo.Add(Tuple.Create(seat, skill)));
            // Another seat winding up and playing the same skills raises none of these events and
            // starts no Spin sound.
            foreach (int id in new[] { 113, 104, 102 })
            {
                Phase(Seat + 1, id, SkillPhase.Guid);
                Phase(Seat + 1, id, SkillPhase.Play);
            }
            Assert.Empty(filling.Concat(rapid).Concat(torpedo));
            Assert.False(AudioController.IsPlaying("Spin"));

            // The same steps for the player's seat send each event once and start all three
            // sounds.
            foreach (int id in new[] { 113, 104, 102 })
            {
                Phase(Seat, id, SkillPhase.Guid);
                Phase(Seat, id, SkillPhase.Play);
            }
            Assert.Same(Skill(Seat, 113), Assert.Single(filling));
            Assert.Equal(Seat, Assert.Single(rapid));
            Assert.Equal(Tuple.Create(Seat, Skill(Seat, 102)), Assert.Single(torpedo));
            Assert.True(AudioController.IsPlaying("Acceleration_loading"));
            Assert.True(AudioController.IsPlaying("Torpedo_loading"));
            Assert.True(AudioController.IsPlaying("Spin"));

            // The cooldown phase of 104 sends its stop event, and the looping Spin sound has
            // stopped within half a second.
            Phase(Seat, 104, SkillPhase.CD);
            Assert.Equal(Seat, Assert.Single(rapidStop));
            Run(0.5f);
            Assert.False(AudioController.IsPlaying("Spin"));
        }

        [Fact]
        public void Skills_of_any_ship_send_their_events_and_sound_only_for_the_players_seat()
        {
            Battle(103, 114, 106);
            List<object> detect = Listen<int>(MesgerEvent.EventEnum.DistancedetectionPlay);
            List<object> detectStop = Listen<int>(MesgerEvent.EventEnum.DistancedetectionStop);
            List<object> shot = Listen<SkillTrigger>(MesgerEvent.EventEnum.Precision_shotPlay);
            List<object> speed = Listen<int>(MesgerEvent.EventEnum.SkillSpeedMaintain);
            // Unlike the skills above, 103, 114 and 106 send their events for any seat, but they
            // play their sounds only for the player's seat.
            foreach (int id in new[] { 103, 114, 106 })
            {
                Phase(Seat + 1, id, SkillPhase.Guid);
                Phase(Seat + 1, id, SkillPhase.Play);
            }
            Assert.Equal(Seat + 1, Assert.Single(detect));
            Assert.Same(Skill(Seat + 1, 114), Assert.Single(shot));
            Assert.Equal(Seat + 1, Assert.Single(speed));
            Assert.False(AudioController.IsPlaying("Super_detection"));
            Assert.False(AudioController.IsPlaying("Precision_shooting"));
            Phase(Seat + 1, 103, SkillPhase.CD);
            Assert.Equal(Seat + 1, Assert.Single(detectStop));

            Phase(Seat, 103, SkillPhase.Guid);
            Phase(Seat, 103, SkillPhase.Play);
            Phase(Seat, 114, SkillPhase.Guid);
            Phase(Seat, 114, SkillPhase.Play);
            Assert.True(AudioController.IsPlaying("Super_detection"));
            Assert.True(AudioController.IsPlaying("Precision_shooting"));
        }

        [Fact]
        public void View_boost_plays_for_the_observed_seat_and_asks_again_once_its_cooldown_ends()
        {
            Battle(101);
            List<object> asked = Listen<SkillTrigger>(MesgerEvent.EventEnum.VeiwPercepSkillIsCanPlay);
            List<object> played = Listen<SkillTrigger>(MesgerEvent.EventEnum.VeiwPercepSkillPlay);
            // Skill 101 can be used only for the observed seat, and a Play for another seat sends
            // nothing.
            Assert.False(Skill(Seat + 1, 101).IsCanPlay());
            Phase(Seat + 1, 101, SkillPhase.Play);
            Assert.Empty(played);

            Assert.True(Skill(Seat, 101).IsCanPlay());
            Phase(Seat, 101, SkillPhase.Guid);
            Phase(Seat, 101, SkillPhase.Play);
            Assert.Same(Skill(Seat, 101), Assert.Single(played));
            int before = asked.Count;
            // About 60 s after playing, the skill sends VeiwPercepSkillIsCanPlay exactly once
            // more. Counting from the earlier total keeps sends made before out of the check.
            Run(60.5f);
            Assert.Equal(before + 1, asked.Count);
        }

        [Fact]
        public void Torpedo_reload_and_speed_keep_may_be_used_while_the_players_ship_is_afloat()
        {
            Battle(102, 106);
            Assert.True(Skill(Seat, 102).IsCanPlay());
            Assert.True(Skill(Seat, 106).IsCanPlay());
            Assert.False(Skill(Seat + 1, 106).IsCanPlay());
            // Once the player's ship is sunk, neither 102 nor 106 can be used.
            m_Ship.sunk = true;
            Assert.False(Skill(Seat, 102).IsCanPlay());
            Assert.False(Skill(Seat, 106).IsCanPlay());
        }

        [Fact]
        public void Smoke_screen_lays_one_smoke_at_the_ship_whose_trigger_box_follows_its_particles_until_the_skill_stops()
        {
            Battle(105);
            m_Ship.transform.position = new Vector3(100f, 0f, 50f);
            Phase(Seat, 105, SkillPhase.Guid);
            Run(1f);
            // Play comes after a 1 s wait following the wind-up message.
            Phase(Seat, 105, SkillPhase.Play);
            PullSmoke smoke = Assert.Single(UnityEngine.Object.FindObjectsOfType<PullSmoke>());
            Assert.True(AudioController.IsPlaying("Pull_cigarette"));
            Run(0.1f);
            // The smoke's trigger box is found by name 0.1 s after Play. It sits at the ship's
            // position, (100, 0, 50), where the smoke was laid.
            BoxCollider box = GameObject.Find("BoxColliderSmole").GetComponent<BoxCollider>();
            Assert.True(box.isTrigger);
            Assert.Equal(LayerMask.NameToLayer("PullSmokeTeam"), box.gameObject.layer);
            Assert.Equal(new Vector3(100f, 0f, 50f), box.transform.position);
            Assert.Equal(new Vector3(50f, 8f, 30f), box.size);
            Assert.Equal(3005, smoke.Partical.GetComponent<Renderer>().material.renderQueue);

            // A second Play while a smoke exists adds no second smoke; the cooldown phase removes
            // both the smoke and its box.
            Phase(Seat, 105, SkillPhase.Play);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<PullSmoke>());
            Phase(Seat, 105, SkillPhase.CD);
            Run(0.1f);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<PullSmoke>());
            Assert.Null(GameObject.Find("BoxColliderSmole"));
        }

        [Fact]
        public void A_skill_cleared_while_winding_up_or_acting_stays_clear()
        {
            Battle(114);
            SkillTrigger shot = Skill(Seat, 114);
            List<float> over = new List<float>();
            shot.TimeTickGuidOver = shot.TimeTickKeepOver = t => over.Add(t);
            Phase(Seat, 114, SkillPhase.Guid);
            // Clearing during the wind-up leaves the skill usable 1.1 s later.
            SkillSystem.Ins.ClearAllSkill();
            Run(1.1f);
            Assert.True(shot.IsCanPlay());
            Phase(Seat, 114, SkillPhase.Guid);
            Run(2.1f);
            // The list is emptied after the second wind-up has finished, so only callbacks after
            // the clear during action are counted: KeepTime drops to 0 and TimeTickKeepOver is not
            // called.
            over.Clear();
            Phase(Seat, 114, SkillPhase.Play);
            SkillSystem.Ins.ClearAllSkill();
            Run(10.1f);
            Assert.Equal(0f, shot.KeepTime);
            Assert.Empty(over);
        }

        [Fact]
        public void Speed_keep_shows_its_wind_up_bar_with_no_sound_manager()
        {
            Battle(106);
            // With no SourceManager3 instance, the wind-up bar still gets its name.
            // GetComponentInChildren(true) finds the bar even when it is inactive.
            SourceManager3.ins = null;
            Phase(Seat, 106, SkillPhase.Guid);
            Assert.Equal("Speed Keep", m_Panel.GetComponentInChildren<SKillGuidProcess>(true).SkillName.text);
        }

        [Fact]
        public void The_surface_watch_waits_for_the_players_ship_and_names_a_torpedos_side_by_its_heading_now()
        {
            SkillSystem.Ins.RegisterSkillType();
            // With no player ship, skill 115 cannot be used and its collider object is not
            // created.
            NFLSceneManager.player = null;
            Assert.False(Skill(Seat, 115).IsCanPlay());
            Assert.Null(GameObject.Find("WaterSurface_ObserveConlider"));
            NFLSceneManager.player = m_Ship;
            Battle(115);
            // The ship is turned to yaw 90 before the torpedo is placed at ship.right × 100, so
            // Right shows that the side is read from the ship's heading at that moment.
            m_Ship.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            WaterSurfObserveColider watch = m_Ship.GetComponentInChildren<WaterSurfObserveColider>();
            Wars_BulletsControl torpedo = Make("Torpedo", null, typeof(Wars_BulletsControl)).GetComponent<Wars_BulletsControl>();
            torpedo.transform.position = m_Ship.transform.right * 100f;
            watch.AddTorpedo(torpedo);
            Run(0.1f);
            Assert.Equal(WaterSurfObserveColider.Direction.Right, watch.Dir);
        }

        [Fact]
        public void Skill_icon_shows_the_cooldown_and_a_tooltip_on_a_long_press()
        {
            Battle(104, 113);
            SkillIcon icon = m_Panel.GetComponentsInChildren<SkillIcon>()[0];
            // Each icon's m_ChildIndex is its place among the panel's icons.
            Assert.Equal(0, icon.m_ChildIndex);
            Assert.Equal(1, m_Panel.GetComponentsInChildren<SkillIcon>()[1].m_ChildIndex);
            Phase(Seat, 104, SkillPhase.Guid);
            Run(0.1f);
            // 104's cooldown reads 47 with the bar full. After 23.6 s it shows 23 or 24 with the
            // bar about half full, which makes the fill the time left over 47. After 47.6 s the
            // text is empty and the fill is 0.
            Assert.Equal("47", icon.CDTime.text);
            Assert.InRange(icon.TimeLeftBg.fillAmount, 0.99f, 1f);
            Run(23.5f);
            Assert.InRange(int.Parse(icon.CDTime.text), 23, 24);
            Assert.InRange(icon.TimeLeftBg.fillAmount, 0.49f, 0.5f);
            Run(24f);
            Assert.Equal("", icon.CDTime.text);
            Assert.Equal(0f, icon.TimeLeftBg.fillAmount);

            Assert.False(TipPanel.Instance.gameObject.activeSelf);
            Engine.PointerEnter(icon.gameObject);
            Engine.PointerDown(icon.gameObject);
            // Holding for 1.2 s shows the tooltip with the skill's name, and releasing hides it;
            // no log line mentions CL_UseSkill.
            Run(1.2f);
            Assert.True(TipPanel.Instance.gameObject.activeSelf);
            Assert.Equal("Rapid Reload", TipPanel.Instance.m_NameText.text);
            Engine.PointerUp(icon.gameObject);
            Assert.False(TipPanel.Instance.gameObject.activeSelf);
            Assert.DoesNotContain(Debug.Messages, m => m.Value.Contains("CL_UseSkill"));
        }

        [Fact]
        public void Hit_effects_come_from_the_pool_by_hit_type_and_class_and_go_back_when_done()
        {
            // The first request for a type and class gives an active effect tagged with its class,
            // and EmitParticlesWithPos moves it and starts its particle system. A Sea request for
            // the same class gives a different object.
            Wars_HitParticles hit = HitParticlePoolSystem.GetParticle(HitParticlePoolSystem.HitParticleHitType.Ship, "effectobj_shiphit");
            Assert.True(hit.gameObject.activeInHierarchy);
            Assert.Equal("effectobj_shiphit", hit.particleClass);
            hit.EmitParticlesWithPos(new Vector3(5f, 0f, 9f));
            Assert.Equal(new Vector3(5f, 0f, 9f), hit.transform.position);
            Assert.True(hit.GetComponent<ParticleSystem>().isPlaying);
            Wars_HitParticles sea = HitParticlePoolSystem.GetParticle(HitParticlePoolSystem.HitParticleHitType.Sea, "effectobj_shiphit");
            Assert.NotSame(hit, sea);

            // 2.1 s after playing, the effect is back in the pool, inactive and with type None.
            // The next Ship request for that class reuses it and sets the type again, while a
            // different class does not get it.
            Run(2.1f);
            Assert.False(hit.gameObject.activeSelf);
            Assert.Equal(HitParticlePoolSystem.HitParticleHitType.None, hit.type);
            Assert.Same(hit, HitParticlePoolSystem.GetParticle(HitParticlePoolSystem.HitParticleHitType.Ship, "effectobj_shiphit"));
            Assert.Equal(HitParticlePoolSystem.HitParticleHitType.Ship, hit.type);
            Assert.NotSame(sea, HitParticlePoolSystem.GetParticle(HitParticlePoolSystem.HitParticleHitType.Sea, "effectobj_shiphit"));
            Assert.NotSame(hit, HitParticlePoolSystem.GetParticle(HitParticlePoolSystem.HitParticleHitType.Ship, "effectobj_airexplosion"));
        }

        [Fact]
        public void An_effect_file_that_is_no_hit_effect_is_logged_and_gives_none_each_time()
        {
            // One resource of each kind that holds no hit effect, a material and a bare
            // GameObject. The pool is first used once for a valid class.
            Resources.Add("effects/effect_material", new Material());
            Resources.Add("effects/effect_bare", new GameObject("effect_bare"));
            HitParticlePoolSystem.GetParticle(HitParticlePoolSystem.HitParticleHitType.Ship, "effectobj_shiphit");
            // Sea appears twice, so each name is asked for three times. Six matching log lines
            // mean every request fails and logs again rather than reusing the first failure.
            foreach (HitParticlePoolSystem.HitParticleHitType type in new[] { HitParticlePoolSystem.HitParticleHitType.Ship, HitParticlePoolSystem.HitParticleHitType.Sea, HitParticlePoolSystem.HitParticleHitType.Sea })
            {
                Assert.Null(HitParticlePoolSystem.GetParticle(type, "effect_material"));
                Assert.Null(HitParticlePoolSystem.GetParticle(type, "effect_bare"));
            }
            Assert.Equal(6, Debug.Messages.Count(m => m.Value.Contains("effect_material") || m.Value.Contains("effect_bare")));
        }
    }

    /// <summary>The skills in the battle the server formed: the player's ship carries the example's four.</summary>
    public class SkillServerTests : BattleSceneTest
    {
        /// <summary>
        /// Refusals of StoC_UseSkill as the server sends them, in order of arrival.
        /// </summary>
        private readonly List<ErrorMes> m_Refusals = new List<ErrorMes>();

        private static void Dispatch(SToCEventCode code, object message)
        {
            EventClass.Dispatch(new SessionData(code, JsonMapper.ToJson(message)));
        }

        private SkillIcon[] EnterBattleWithSkills()
        {
            EnterBattle();
            // The error listener is added after entering battle and stays for the rest of the
            // test.
            EventClass.AddErrorListener(SToCEventCode.StoC_UseSkill, d => m_Refusals.Add(d.getData<ErrorMes>()));
            return Obj("UIManager/Skills").GetComponentsInChildren<SkillIcon>();
        }

        [Fact]
        public void A_click_or_the_icons_key_asks_the_server_which_winds_up_plays_and_refuses_a_second_use()
        {
            SkillIcon[] icons = EnterBattleWithSkills();
            // The icons follow BattleSkills.ShipSkills order, and icons[0] winds up skill 104.
            Assert.Equal(BattleSkills.ShipSkills, icons.Select(i => i.Skill.ID));
            Program.Press(icons[0].gameObject, 0f);
            Until(() => icons[0].CDTime.text == "47", "the wind-up");
            SkillTrigger rapid = SkillSystem.Ins.GetSkill(Player.seatID, 104);
            Assert.True(rapid.IsInGuide());
            Until(() => AudioController.IsPlaying("Spin"), "the skill's play");
            Assert.Equal(10, rapid.KeepTime, 0);

            // A second press while 104 is active shows text 15021 locally. The two direct sends
            // then get server refusals in order: 15021 again for the same skill, and one for a
            // seat that is not the player's ship.
            Program.Press(icons[0].gameObject, 0f);
            Assert.Equal(Str(15021), ErrorMessage.Instance.m_MsgText.text);
            NetManager.Send(new Req_UseSkill { seatID = Player.seatID, skillID = 104 }, CToSEventCode.CL_UseSkill, null);
            NetManager.Send(new Req_UseSkill { seatID = Player.seatID + 1, skillID = 113 }, CToSEventCode.CL_UseSkill, null);
            Until(() => m_Refusals.Count == 2, "the refusals");
            Assert.Equal(15021, m_Refusals[0].errorCode);
            Assert.Contains("not the player's ship", m_Refusals[1].message);

            // Key C starts the wind-up of 113.
            Key(KeyCode.C);
            Until(() => SkillSystem.Ins.GetSkill(Player.seatID, 113).IsInGuide(), "the third skill's wind-up");
        }

        [Fact]
        public void An_enemy_torpedo_running_at_the_ship_comes_under_the_surface_watch_which_asks_the_server_once_and_names_its_side()
        {
            m_Server.Handlers.ServerShipClass = 201;
            EnterBattleWithSkills();
            WaterSurfObserveColider watch = Player.GetComponentInChildren<WaterSurfObserveColider>();
            // The server passes on an enemy carrier's torpedo squad in the air, and its drop 160 to the
            // player's starboard, heading for the ship (out of the watch's 150, its torpedo runs 100).
            Transform ship = Player.transform;
            Vector3 drop = ship.position + ship.right * 160f + Vector3.up * 8f;
            NFL_PlaneSquad squad = Ship(1).FlyingSquads[0];
            squad.SetSyncPositionInfo(drop, 0f);
            Dispatch(SToCEventCode.StoC_PlaneSquadStatus, new Ans_PlaneSquadStatus { seatID = 1, setID = 0, status = 2, HP = 240, shipPlaneIndex = 1, shipPlaneCount = 2, shipPlaneWeaponIndex = 1, shipPlaneWeaponCount = 2, endFlyTime = int.MaxValue, planePreparationInfos = { new PlanePreparationInfo { planeCount = 2 } } });
            // Yaw pointing from the drop back along -right, toward the ship. With the ship at yaw
            // 0, right is (1, 0, 0), and atan2(-1, 0) gives -90°.
            float towardShip = Mathf.Atan2(-ship.right.x, -ship.right.z) * Mathf.Rad2Deg;
            Dispatch(SToCEventCode.StoC_PlaneAttack, new Ans_PlaneAttack { seatID = 1, setID = 0, targetSeatID = 0, posX = drop.x, posY = drop.y, posZ = drop.z, rotY = towardShip, hitID = 1, count = 1, targetHP = 1000 });
            // Three frames in, the torpedo is still 160 away, beyond the watch's 150, so nothing
            // is held yet.
            Engine.RunFrames(3, Frame);
            Assert.False(watch.IsOne);
            Until(() => watch.IsOne, "the torpedo in range");
            Assert.Equal(WaterSurfObserveColider.Direction.Right, watch.Dir);
            Until(() => ErrorMessage.Instance.m_MsgText.text == Str(15028), "the warning");
            // Half a second later there is still no refusal, and the watch still holds its
            // torpedo.
            Program.Wait(0.5f);
            Assert.True(m_Refusals.Count == 0, string.Join(";", m_Refusals.Select(r => r.message)));
            Assert.True(watch.IsOne);
        }
    }
}
