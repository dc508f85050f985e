/*
 * Assembles the tutorial scene in code. Build makes the sea and a tagged camera, and fills a
 * TutorialManager while it is inactive: ship slots, enemy hit counters, eighteen step objects and
 * cinema objects. It then activates the manager and lays the battle screen, the HUD and the
 * tutorial screen over UIManager's root. Each ship is a prefab under a holder plus a slot object
 * that carries ShipPlayer with the prefab and a world position. Sight looks the spawned copies up
 * by their "(Clone)" names each frame and prints where they show on screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The battle tutorial's scene ("Tutorial"), which a new player enters after logging in: the sea,
    /// the tutorial manager with its steps, the ships it spawns (prefabs under an inactive holder),
    /// the battle screen as the battle scene builds it, and the tutorial's own screen: the officer
    /// with the dialog of prompts, the hints, the crosshair at the screen's centre, the fire button
    /// and the fade cover.
    /// </summary>
    public static class Tutorial
    {
        /// <summary>The officer's prompts, 1 to 12, as the steps show them.</summary>
        public static readonly string[] Prompts =
        {
            "Find the enemy cruiser NeiChuan: turn the view (look) until it is in the middle.",
            "This is your crosshair. Tap to go on.",
            "The telescope is put away for now. Tap to go on.",
            "",
            "Aim: put the crosshair on NeiChuan.",
            "Fire! Hold the fire button until NeiChuan turns away.",
            "You now command WoErKe: sail to the marked zone behind you (key S astern, A/D to steer).",
            "The enemy ChangLiang is near: turn the view until it is in the middle.",
            "Your guns fire where the crosshair is. Tap to go on.",
            "Aim: put the crosshair on ChangLiang.",
            "Back on HuaShengDun: aim at WuDao and hold the fire button.",
            "Well done. Sail on with the controls; tap to finish the tutorial.",
        };

        public static void Build()
        {
            new GameObject("Ocean").AddComponent<OceanControlSystem>();
            // The MainCamera tag makes this the camera that Camera.main returns, which Sight
            // relies on.
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            GameObject managerObj = new GameObject("TutorialManager");
            // The object is deactivated before AddComponent so the manager's Awake waits until its
            // lists and step children are filled.
            managerObj.SetActive(false);
            TutorialManager manager = managerObj.AddComponent<TutorialManager>();
            Transform ships = Scenes.UI("TutorialShips", null, false).transform;
            // Seats are handed out in declaration order: the six friends take 0 to 5 on team 0,
            // and the three enemies take 6 to 8 on team 1.
            int seat = 0;
            manager.FriendShips.Add(Slot(ships, "HuaShengDun(USA)", 0, new Vector3(0f, 0f, 0f), seat++));
            manager.FriendShips.Add(Slot(ships, "WoErKe(USA)", 0, new Vector3(60f, 0f, -40f), seat++));
            manager.FriendShips.Add(Slot(ships, "GeWen(USA)", 0, new Vector3(-60f, 0f, -40f), seat++));
            manager.FriendShips.Add(Slot(ships, "PuLeiSiDun(USA)", 0, new Vector3(120f, 0f, -80f), seat++));
            manager.FriendShips.Add(Slot(ships, "BenHaMu(USA)", 0, new Vector3(-120f, 0f, -80f), seat++));
            manager.FriendShips.Add(Slot(ships, "NanDe(USA)", 0, new Vector3(0f, 0f, -120f), seat++));
            manager.EnemyShipsFirst.Add(Slot(ships, "NeiChuan(JAPAN)", 1, new Vector3(450f, 0f, 300f), seat++));
            manager.EnemyShipsSecond.Add(Slot(ships, "ChangLiang(JAPAN)", 1, new Vector3(-400f, 0f, 250f), seat++));
            manager.EnemyShipsThird.Add(Slot(ships, "WuDao(JAPAN)", 1, new Vector3(350f, 0f, 350f), seat++));
            // The first and third enemies count ten hits and point to steps 7 and 15. The second
            // counts zero hits, points to step 13 and starts disabled.
            Arm(manager.EnemyShipsFirst[0], 10, Step.Step7, true);
            Arm(manager.EnemyShipsSecond[0], 0, Step.Step13, false);
            Arm(manager.EnemyShipsThird[0], 10, Step.Step15, true);

            // Creates Step0 to Step17, each inactive. Each gets the type named StepNCtrl looked up
            // by simple name in the manager's assembly, so those types must sit there outside any
            // namespace.
            for (int i = 0; i <= 17; i++)
            {
                GameObject step = new GameObject("Step" + i);
                step.SetActive(false);
                step.transform.SetParent(managerObj.transform, false);
                step.AddComponent(typeof(TutorialManager).Assembly.GetType("Step" + i + "Ctrl"));
            }
            // The zone is built under the ships holder and handed to Step8. The Find only succeeds
            // because the step loop above has already made Step8.
            GameObject zone = Scenes.UI("TargetZone", ships, true);
            Scenes.Label("Text", zone.transform, "Target zone");
            managerObj.transform.Find("Step8").GetComponent<Step8Ctrl>().TargetZonePrefab = zone;

            // Cinema steps: the tutorial reported done on its last step; ChangLiang the only target
            // while it is shot at.
            GameObject complete = new GameObject("Complete");
            complete.transform.SetParent(managerObj.transform, false);
            complete.AddComponent<AchievementComplete>().PlayStep = Step.Step17;
            GameObject attach = new GameObject("AttachChangLiang");
            attach.transform.SetParent(managerObj.transform, false);
            AttachMaker maker = attach.AddComponent<AttachMaker>();
            maker.PlayStep = Step.Step12;
            maker.CL1 = manager.EnemyShipsSecond[0];

            // The manager wakes first: it hands the camera the player's ship before the camera moves.
            managerObj.SetActive(true);
            // The battle UI must exist before the HUD and the tutorial screen, since both look up
            // objects under UIManager's root. The HUD is bound to the first friend's prefab ship.
            Scenes.BuildBattleUI();
            BattleHud.Build(manager.FriendShips[0].ShipPrefab.GetComponent<Wars_ShipLocalValue>(), UIManager.ins.transform);
            BuildTutorialUI(UIManager.ins.transform, camera);
        }

        /// <summary>A ship slot of the manager and its ship prefab: the ship, its guns, its HP bar
        /// (hidden) and, for WoErKe, the cinema that hands it control when step 8 starts.</summary>
        private static ShipPlayer Slot(Transform holder, string name, int team, Vector3 place, int seat)
        {
            // The prefab is made under the holder, and the slot is made beside the holder.
            GameObject prefab = new GameObject(name);
            prefab.transform.SetParent(holder, false);
            Wars_ShipLocalValue ship = Scenes.Ship(prefab, seat, team, 101);
            GameObject hp = Scenes.Label("HPBAR", prefab.transform, "HP " + name);
            // Each HP bar is created with the ship's name and then hidden.
            hp.SetActive(false);
            // Only this ship gets the cinema that switches the player's ship at step 8; its list
            // of objects to show starts empty.
            if (name == "WoErKe(USA)")
            {
                GameObject cinema = new GameObject("TakeCommand");
                cinema.transform.SetParent(prefab.transform, false);
                ChangeCurrentPlayerShip take = cinema.AddComponent<ChangeCurrentPlayerShip>();
                take.PlayStep = Step.Step8;
                take.ship = ship;
                take.NeedToShowObj = new System.Collections.Generic.List<GameObject>();
            }

            GameObject slot = new GameObject(name + " slot");
            // The slot's world position sets the formation. For example, the second friend stands
            // 60 to the right and 40 behind the first at the origin, while the enemies sit
            // hundreds of units ahead.
            slot.transform.SetParent(holder.parent, false);
            slot.transform.position = place;
            ShipPlayer player = slot.AddComponent<ShipPlayer>();
            player.ShipPrefab = prefab;
            return player;
        }

        /// <summary>
        /// Adds the hit counter to the slot's prefab. A disabled counter is still present but does
        /// not update until something enables it.
        /// </summary>
        private static void Arm(ShipPlayer slot, int hits, Step next, bool enabled)
        {
            TutorialEnemyCheckBullets check = slot.ShipPrefab.AddComponent<TutorialEnemyCheckBullets>();
            check.HitNum = hits;
            check.TargetStep = next;
            check.enabled = enabled;
        }

        /// <summary>The tutorial's screen over the battle screen.</summary>
        private static void BuildTutorialUI(Transform r, GameObject camera)
        {
            // The control panel is hidden, and reload and fire buttons are added to it already
            // hidden.
            GameObject ctrl = r.Find("CtrlUI").gameObject;
            ctrl.SetActive(false);
            Scenes.Button("Reload", ctrl.transform, "Reload").SetActive(false);
            Scenes.Button("FireButton", ctrl.transform, "Fire").SetActive(false);
            r.Find("GunAimer").gameObject.AddComponent<GunAimer>();
            GameObject crosshair = r.Find("Crosshair_Main").gameObject;
            crosshair.AddComponent<TutorialCrossShair>();
            // Centres the crosshair at build time; on a 1920 by 1080 screen it sits at (960, 540).
            // Sight measures offsets from this position.
            crosshair.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            crosshair.SetActive(false);
            r.Find("AutoAim").gameObject.SetActive(false);

            // The officer is created hidden.
            Scenes.Label("Officer", r, "Officer").AddComponent<TutorialOffiecrCtrl>().gameObject.SetActive(false);
            GameObject dialog = Scenes.UI("Dialog", r, false, typeof(Image), typeof(TutorialDialog));
            // Prompt labels are numbered from 1 and all start hidden, so Prompts[0] becomes
            // Prompt1.
            for (int i = 0; i < Prompts.Length; i++)
            {
                Scenes.Label("Prompt" + (i + 1), dialog.transform, Prompts[i]).SetActive(false);
            }
            Scenes.Label("PerspectivePrompt", r, "Swipe to look around").AddComponent<TutorialPerspectivePrompt>();
            Scenes.Label("GunDirPrompt", r, "Turn the guns to the enemy").AddComponent<TutorialGunDirPrompt>();
            Scenes.Label("TelescopeBut", r, "Telescope").AddComponent<TutorialTelescopeButCtrl>();
            r.Find("WeaponIcon").gameObject.AddComponent<TutorialWeaponSwtich>();
            Scenes.Label("BulletsSwitch", r, "Ammo: AP").AddComponent<TutorialBulletsSwitch>();
            GameObject hint = Scenes.UI("FingerHint", r, false);
            Scenes.Label("Finger", hint.transform, "(finger) here").AddComponent<TutorialFingerCtrl>();

            // The Text is added together with the object, so Sight's Awake finds it.
            Scenes.UI("Sight", r, true, typeof(Text)).AddComponent<Sight>().Crosshair = crosshair.transform;

            TutorialCamera tutorialCamera = Scenes.UI("TutorialCamera", r, true).AddComponent<TutorialCamera>();
            // The transition starts fully opaque, so the screen begins covered.
            tutorialCamera.Transition = Scenes.UI("Transition", r, true, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            tutorialCamera.Transition.alpha = 1f;
        }

        /// <summary>What the player sees of the enemy ships through the crosshair (the scene's picture
        /// in words): where each shows on screen from the crosshair, in pixels.</summary>
        public class Sight : MonoBehaviour
        {
            /// <summary>The battle screen's crosshair, set by the scene's builder.</summary>
            public Transform Crosshair;
            /// <summary>
            /// Cached in Awake and rewritten on every Update.
            /// </summary>
            private Text m_Text;

            private void Awake()
            {
                m_Text = GetComponent<Text>();
            }

            private void Update()
            {
                TutorialManager manager = NFLSceneManager._instance as TutorialManager;
                string text = "";
                // These names carry Unity's "(Clone)" suffix, matching the spawned copies rather
                // than the prefabs.
                foreach (string name in new[] { "NeiChuan(JAPAN)(Clone)", "ChangLiang(JAPAN)(Clone)", "WuDao(JAPAN)(Clone)" })
                {
                    Wars_ShipLocalValue ship = manager.GetShip(name);
                    if (ship != null && Crosshair.gameObject.activeInHierarchy)
                    {
                        // The position is an offset from the crosshair in pixels. A ship drawn at
                        // (1000, 600) with the crosshair at (960, 540) reads "at 40 60 from the
                        // crosshair". A negative z means the ship is behind the camera.
                        Vector3 p = Camera.main.WorldToScreenPoint(ship.transform.position) - Crosshair.position;
                        text += p.z < 0f ? name + " behind " : string.Format("{0} at {1:0} {2:0} from the crosshair ", name, p.x, p.y);
                    }
                    else if (ship != null)
                    {
                        // Without a visible crosshair, absolute screen pixels are given instead.
                        Vector3 p = Camera.main.WorldToScreenPoint(ship.transform.position);
                        text += p.z < 0f ? name + " behind " : string.Format("{0} on screen at {1:0} {2:0} ", name, p.x, p.y);
                    }
                }
                // The text is replaced every frame and stays empty while none of the three ships
                // is found.
                m_Text.text = text;
            }
        }
    }
}
