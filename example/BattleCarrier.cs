/*
 * Builds carrier support into the battle scene at runtime. Build registers hidden prefabs
 * (formation, deck panel, plane models) with Resources.Add under "Ships/" keys. It then walks
 * every ship in the scene, giving each one LOD levels, and gives each ship whose data lists planes
 * a deck and three squads. All squads are created first and only then given their basic data, so
 * each one receives the full list across carriers. The player's carrier, once its deck has a
 * hangar animation manager, also gets a deck-panel placer and a launch panel whose button handlers
 * drive that carrier's squads.
 */
using System.Collections.Generic;
using System.Linq;
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What the battle scene holds for carriers: the prefabs (plane models, the squads' formation, the
    /// deck panel), on every ship its LOD levels, on each carrier its deck (lift, catapult, hangar
    /// paths, landing runway) and squads, and for the player's carrier the deck panel and the launch
    /// panel with which the player commands the squads.
    /// </summary>
    public static class BattleCarrier
    {
        /// <summary>
        /// Every carrier gets exactly this many squads, so each carrier's sqID values run 0 to 2.
        /// </summary>
        public const int SquadsPerCarrier = 3;

        /// <summary>
        /// Needs NFLSceneManager.player to be set, the ships to be in the scene and a "UIManager"
        /// object to exist, because the player check and GameObject.Find rely on them.
        /// </summary>
        public static void Build()
        {
            // Every prefab built below is parented here, and the root is made inactive before they
            // are added. Components on the templates therefore do not wake while they wait to be
            // copied.
            Transform prefabs = new GameObject("CarrierPrefabs").transform;
            prefabs.gameObject.SetActive(false);
            Resources.Add("Ships/planeformation", Formation(prefabs));
            Resources.Add("Ships/deckui_carrier", DeckUI(prefabs));
            // Only plane ids 1 and 2 get models. Each model is registered under the plane data's
            // name, the same name PlaneModel gives the object.
            foreach (int id in new[] { 1, 2 })
            {
                NFL_PlaneData plane = Wars_Values.PlaneInfo(id);
                Resources.Add("Ships/" + plane.name, PlaneModel(prefabs, plane));
            }

            List<NFL_PlaneSquad> squads = new List<NFL_PlaneSquad>();
            // The array is fetched once and reused by both passes, so the second pass sees exactly
            // the ships the first pass changed.
            Wars_ShipLocalValue[] ships = Object.FindObjectsOfType<Wars_ShipLocalValue>();
            foreach (Wars_ShipLocalValue ship in ships)
            {
                // This is a reference comparison, so only the one ship that NFLSceneManager.player
                // points to becomes the owner.
                ship.isOwner = ship == NFLSceneManager.player;
                Lods(ship);
                // A ship counts as a carrier when its ship data lists at least one plane entry.
                // Other ships keep their LODs but get no deck or squads.
                if (ship.shipData.planeData.Length > 0)
                {
                    // Deck runs before the squads are made, so the carrier's deck and
                    // HangerAnimationManager already exist when the second pass sets the squads
                    // up.
                    Deck(ship);
                    for (int i = 0; i < SquadsPerCarrier; i++)
                    {
                        GameObject go = new GameObject(ship.name + " Squad " + i);
                        NFL_PlaneSquad squad = go.AddComponent<NFL_PlaneSquad>();
                        // sqID is the squad's index on its own carrier, not across the scene. Two
                        // carriers therefore both have squads 0, 1 and 2.
                        squad.sqID = i;
                        ship.FlyingSquads.Add(squad);
                        squads.Add(squad);
                    }
                }
            }
            // This second pass starts only after every carrier's squads exist, because
            // ApplyBasicData receives the list of all squads on all carriers.
            foreach (Wars_ShipLocalValue ship in ships)
            {
                foreach (NFL_PlaneSquad squad in ship.FlyingSquads)
                {
                    squad.ApplyBasicData(ship, squads);
                }
            }

            Wars_ShipLocalValue player = NFLSceneManager.player;
            // Only Deck sets HangerAnimationManager in this code, so a player whose ship has no
            // planes gets no deck panel or launch panel here.
            if (player != null && player.HangerAnimationManager != null)
            {
                Transform ui = GameObject.Find("UIManager").transform;
                // The placer is created inactive and its target and colors are set before
                // activation, so they are in place when it wakes.
                CarrierDeckUIPlacer placer = Scenes.UI("CarrierDeckUIPlacer", ui, false).AddComponent<CarrierDeckUIPlacer>();
                placer.TargetParent = placer.transform;
                placer.NormalColor = Color.white;
                placer.AvailableColor = Color.green;
                placer.InvalidColor = new Color(1f, 0f, 0f, 1f);
                placer.HangerUsingColor = Color.yellow;
                placer.gameObject.SetActive(true);
                // This is called after the placer is active and its fields are filled.
                CarrierDeckUIPlacer.PreparePlayerDeckUI(player);
                LaunchPanel(ui, player);
            }
        }

        /// <summary>The slots of a squad of 1 to 4 planes: the lead, then pairs behind it in a V.</summary>
        private static GameObject Formation(Transform prefabs)
        {
            GameObject go = new GameObject("planeformation");
            go.transform.SetParent(prefabs, false);
            go.tag = "PlaneFormation";
            NFL_PlaneFormation formation = go.AddComponent<NFL_PlaneFormation>();
            // Formation n holds n slots, so indexes 0 to 4 cover squads of 0 to 4 planes.
            formation.Formations = new NFL_PlaneFormation.FormationData[5];
            for (int n = 0; n < formation.Formations.Length; n++)
            {
                Transform anchor = new GameObject("Formation" + n).transform;
                anchor.SetParent(go.transform, false);
                formation.Formations[n] = new NFL_PlaneFormation.FormationData { Trans = new Transform[n] };
                for (int i = 0; i < n; i++)
                {
                    Transform slot = new GameObject("Slot" + i).transform;
                    slot.SetParent(anchor, false);
                    // Rank pairs up the slots as 0, 1, 1, 2, 2. Odd slots go left and even slots
                    // go right, both moved 8 back per rank. With four slots: (0,0,0) the lead,
                    // (-8,0,-8), (8,0,-8), (-16,0,-16).
                    int rank = (i + 1) / 2;
                    slot.localPosition = new Vector3((i % 2 == 1 ? -8f : 8f) * rank, 0f, -8f * rank);
                    formation.Formations[n].Trans[i] = slot;
                }
            }
            return go;
        }

        /// <summary>The deck panel: one "n/max" count and one landing label per hangar.</summary>
        private static GameObject DeckUI(Transform prefabs)
        {
            GameObject go = Scenes.UI("CarrierDeckUI", prefabs, true);
            CarrierDeckUI deck = go.AddComponent<CarrierDeckUI>();
            // There are two hangar entries, matching the two HangerPathSet entries that Deck gives
            // each carrier.
            deck.HangersUI = new CarrierDeckUI.FlightDeckElement[2];
            for (int i = 0; i < deck.HangersUI.Length; i++)
            {
                Transform hangar = Scenes.UI("Hangar" + i, go.transform, true).transform;
                deck.HangersUI[i] = new CarrierDeckUI.FlightDeckElement
                {
                    HangerCountText = Scenes.Value("Count", hangar),
                    LandingText = Scenes.Label("Landing", hangar, "Landing").GetComponent<Text>(),
                };
                // The landing label starts hidden; only the count text shows at first.
                deck.HangersUI[i].LandingText.gameObject.SetActive(false);
            }
            return go;
        }

        /// <summary>
        /// The object is created with the given components and parented with worldPositionStays
        /// false, so pos is local to the parent.
        /// </summary>
        private static GameObject Part(string name, Transform parent, Vector3 pos, params System.Type[] components)
        {
            GameObject go = new GameObject(name, components);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = pos;
            return go;
        }

        /// <summary>A blank plane model with the parts the plane's animation drives: propeller, wings that
        /// fold, drop tank, machine gun, one load of its weapon, and the crash effects.</summary>
        private static GameObject PlaneModel(Transform prefabs, NFL_PlaneData data)
        {
            GameObject go = Part(data.name, prefabs, Vector3.zero, typeof(MeshRenderer));
            NFL_PlaneSetup plane = go.AddComponent<NFL_PlaneSetup>();
            Transform t = go.transform;
            plane.PropellorTrans = Part("Propellor", t, new Vector3(0f, 0f, 2f)).transform;
            plane.PropellorModel = Part("Blades", plane.PropellorTrans, Vector3.zero, typeof(MeshRenderer)).transform;
            plane.PropellorBlur = Part("Blur", plane.PropellorTrans, Vector3.zero, typeof(MeshRenderer)).transform;
            plane.PropellorAccel = 2f;
            plane.PropellorMaxSpeed = 30f;
            plane.PropellorBlurSpeed = 15f;
            plane.FuelTankObj = Part("FuelTank", t, Vector3.zero, typeof(MeshRenderer));
            // The drop tank, the machine gun and the weapon parts are all parented to the plane
            // root, each at its own local offset.
            plane.FuekTankParent = t;
            plane.FuekTankPos = new Vector3(0f, -0.8f, 0f);
            plane.MachineGun = Part("MachineGun", t, Vector3.zero, typeof(ParticleSystem));
            plane.mgParent = t;
            plane.mgPos = new Vector3(0f, 0f, 2.5f);
            Vector3 hang = new Vector3(0f, -1f, 0f);
            // The payload carries NFL_bullet beside its renderer. The same hang offset is used for
            // its parent position and its root position.
            GameObject payload = Part("Payload", t, hang, typeof(MeshRenderer), typeof(NFL_bullet));
            plane.Weapons = new[]
            {
                new NFL_PlaneSetup.WeaponData
                {
                    // Only the plane's first weapon id is used, so every model carries a single
                    // load of that weapon.
                    WeaponID = data.WeaponUsed[0],
                    Weapon = new[] { Part("Rack", t, Vector3.zero, typeof(MeshRenderer)) }, parent = new[] { t }, pos = new[] { new Vector3(0f, -0.5f, 0f) }, angle = new[] { Vector3.zero },
                    WeaponObject = new[] { payload }, obj_parent = new[] { t }, obj_parentPos = new[] { hang }, obj_parentAngle = new[] { Vector3.zero },
                    obj_rootPos = new[] { hang }, obj_rootRot = new[] { Vector3.zero },
                },
            };
            GameObject wings = Part("Wings", t, Vector3.zero, typeof(MeshRenderer));
            // The wings rotate to 90 degrees about z. Each stage's InverseAnimation flag below
            // decides which way the rotation plays.
            plane.AnimatedParts = new[] { new NFL_PlaneSetup.AnimatedPartData { AnimatedPart = wings, RotatePart = true, EndRot = new Vector3(0f, 0f, 90f) } };
            // Folded, Prepare, Takeoff, Landing, InTheAir, SetFold: wings folded, spreading, spread
            // (three), folding.
            bool[] spread = { false, true, true, true, true, false };
            bool[] fixedPos = { false, false, true, true, true, false };
            // One stage is made per entry, pairing spread[i] with fixedPos[i]. FixedPos is true
            // only for Takeoff, Landing and InTheAir.
            plane.PlaneStages = spread.Select((s, i) => new NFL_PlaneSetup.StageData
            {
                AnimateData = new[] { new NFL_PlaneSetup.StageAnimateData { InverseAnimation = s, FixedPos = fixedPos[i] } },
            }).ToArray();
            // This matches the TakeoffSpeed that Deck gives each hangar.
            plane.FlyingStageSpeed = 330f;
            plane.HitWater = Part("HitWater", t, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            plane.Explosion = Part("Explosion", t, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            plane.OnFire = Part("OnFire", t, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            return go;
        }

        /// <summary>Two levels of detail, hull and bridge: the full ones near, simple ones far, none
        /// beyond.</summary>
        private static void Lods(Wars_ShipLocalValue ship)
        {
            LOD[] levels = new LOD[2];
            for (int i = 0; i < levels.Length; i++)
            {
                // LOD0 shows while the group covers more than 0.3 of the screen height, and LOD1
                // shows down to 0.03. Below that, nothing is drawn.
                levels[i] = new LOD(i == 0 ? 0.3f : 0.03f, new[]
                {
                    Part("Hull_LOD" + i, ship.transform, Vector3.zero, typeof(MeshRenderer)).GetComponent<Renderer>(),
                    Part("Bridge_LOD" + i, ship.transform, new Vector3(0f, 8f, 0f), typeof(MeshRenderer)).GetComponent<Renderer>(),
                });
            }
            LODGroup group = ship.gameObject.AddComponent<LODGroup>();
            // The size of 100 world units is the extent the LODGroup uses to work out screen
            // height, so it shifts where the 0.3 and 0.03 thresholds fall.
            group.size = 100f;
            group.SetLODs(levels);
            // The handler is initialised only after SetLODs, so it receives the group with both
            // levels already set.
            ship.gameObject.AddComponent<NFL_MovingObjectLodHandler>().InitializeLodHandler(group);
        }

        private static NFL_HangerSetup.NFL_HangerPathData Node(float x, float y, float z, int device = -1, bool inverse = false)
        {
            // A device of -1 means no transmission object. Passing 0 or 1 rides the lift or the
            // catapult; Node(0,10,-20,0) is the top of the lift.
            return new NFL_HangerSetup.NFL_HangerPathData { TargetPostion = new Vector3(x, y, z), isUseTransmissionObj = device >= 0, TransmissionObjID = device, InverseAnimation = inverse };
        }

        /// <summary>
        /// The carrier's deck (deck at y 10, hangar deck at y 2, bow +z): a lift (device 0) between them
        /// and a catapult (device 1). A plane of hangar h comes up the lift, rolls to its waiting slot,
        /// takes the catapult and is launched to z 60; a landing plane touches down aft, brakes, folds
        /// its wings and goes down the lift into the hangar.
        /// </summary>
        private static void Deck(Wars_ShipLocalValue ship)
        {
            // The deck object stays inactive while its setup and hangar animation are filled in,
            // and is activated at the end. The components therefore wake with their data set.
            ship.InitializeCarrier();
            GameObject deck = Part("Deck", ship.transform, Vector3.zero);
            deck.SetActive(false);
            NFL_HangerSetup setup = deck.AddComponent<NFL_HangerSetup>();
            // The lift moves from y 2 to y 10 at z -20. The catapult slides forward on deck from z
            // 16 to z 20.
            setup.TransmissionObjs = new[]
            {
                new NFL_HangerSetup.TransmissionData { TransmissionObj = Part("Lift", ship.transform, new Vector3(0f, 2f, -20f)), StartPostion = new Vector3(0f, 2f, -20f), EndPostion = new Vector3(0f, 10f, -20f), MoveTransmiss = true },
                new NFL_HangerSetup.TransmissionData { TransmissionObj = Part("Catapult", ship.transform, new Vector3(0f, 10f, 16f)), StartPostion = new Vector3(0f, 10f, 16f), EndPostion = new Vector3(0f, 10f, 20f), MoveTransmiss = true },
            };
            setup.HangerData = new NFL_HangerSetup.HangerPathSet[2];
            for (int h = 0; h < setup.HangerData.Length; h++)
            {
                // Hangar 0 waits at (±4,10,0) and hangar 1 at (±4,10,-8), each 8 further aft per
                // hangar.
                NFL_HangerSetup.NFL_HangerPathData[] slots = { Node(4f, 10f, -8f * h), Node(-4f, 10f, -8f * h) };
                foreach (NFL_HangerSetup.NFL_HangerPathData slot in slots)
                {
                    slot.TransmissionObjID = 0;
                    // Each waiting slot is marked as the end point of its path.
                    slot.EndPoint = true;
                }
                setup.HangerData[h] = new NFL_HangerSetup.HangerPathSet
                {
                    GetPlanesPathData = new[] { Node(0f, 2f, -26f - 6f * h), Node(0f, 2f, -20f), Node(0f, 10f, -20f, 0), Node(0f, 10f, -12f) },
                    WaitingPos = slots,
                    HangarTakeoffPrepare = new[] { Node(0f, 10f, 16f), Node(0f, 10f, 20f, 1) },
                    TakeOffPos = new[] { Node(0f, 10f, 60f), Node(0f, 10f, 60f, 1) },
                    TakeoffDelay = 1.5f,
                    TakeoffSpeed = 330f,
                };
            }
            setup.LandingRunway = new[]
            {
                new NFL_HangerSetup.LandingRunwayData
                {
                    // The plane comes in at z -70, runs forward to z -5 and then back to the lift
                    // at z -20. It rides the lift down with the animation inverted, then rolls aft
                    // to z -26 in the hangar.
                    TouchDownPath = new[] { Node(0f, 10f, -70f), Node(0f, 10f, -40f), Node(0f, 10f, -5f), Node(0f, 10f, -20f), Node(0f, 2f, -20f, 0, true), Node(0f, 2f, -26f) },
                    LandingDistance = 15f, LandingDelay = 2.5f, LandingSpeed = 220f, TouchDownSpeed = 110f, StopSpeed = 22f,
                },
            };
            // The deck signal turns 90 degrees about y; which way it plays is set by the two
            // carrier stages below.
            setup.AnimatedParts = new[] { new NFL_PlaneSetup.AnimatedPartData { AnimatedPart = Part("DeckSignal", ship.transform, new Vector3(8f, 12f, 0f)), RotatePart = true, EndRot = new Vector3(0f, 90f, 0f) } };
            setup.CarrierStages = new[]
            {
                new NFL_PlaneSetup.StageData { AnimateData = new[] { new NFL_PlaneSetup.StageAnimateData { InverseAnimation = true } } },
                new NFL_PlaneSetup.StageData { AnimateData = new[] { new NFL_PlaneSetup.StageAnimateData() } },
            };
            setup.PlaneRotateSpeed = 180f;
            setup.PlaneTranslateSpeed = 12f;
            // MinLandingDistance of 30 is larger than the runway's LandingDistance of 15; both are
            // handed to the setup as they stand.
            setup.MinLandingDistance = 30f;
            NFL_HangerAnimation hangar = deck.AddComponent<NFL_HangerAnimation>();
            hangar.shipValue = ship;
            ship.HangerAnimationManager = hangar;
            deck.SetActive(true);
        }

        /// <summary>
        /// The player's launch panel: the plane type and number to launch (the deck panel shows where
        /// they would wait), Launch (the first squad on deck asks to get ready with a full load),
        /// Takeoff, Attack (the squads in the air go for the nearest enemy ship) and Return.
        /// </summary>
        private static void LaunchPanel(Transform ui, Wars_ShipLocalValue carrier)
        {
            Transform panel = Scenes.UI("LaunchPanel", ui, true).transform;
            // slot and count are captured by all the handlers below, so they form the panel's
            // shared state. Count starts at 4 planes of the first carried type.
            int slot = 0;
            int count = 4;
            Text choice = Scenes.Value("Choice", panel);
            Text result = Scenes.Value("Result", panel);
            // Redraws the choice text and, when a listener is set, reports the plane id and count
            // through EventClass.OnPlaneCountCallback.
            System.Action show = () =>
            {
                NFL_PlaneData plane = carrier.CarriedPlaneData[slot];
                choice.text = plane.name + " x" + count;
                if (EventClass.OnPlaneCountCallback != null)
                {
                    EventClass.OnPlaneCountCallback(plane.PlaneID, count);
                }
            };
            // Cycles through the carried plane types and wraps to 0 after the last one.
            UGUIListener.Get(Scenes.Button("Plane", panel, "Plane type")).onClick = go => { slot = (slot + 1) % carrier.CarriedPlaneData.Length; show(); };
            // Raises count by one but never above the current type's MaxPlaneCountOfSquad.
            // Changing the type afterwards does not clamp it again.
            UGUIListener.Get(Scenes.Button("More", panel, "+")).onClick = go => { count = System.Math.Min(count + 1, carrier.CarriedPlaneData[slot].MaxPlaneCountOfSquad); show(); };
            // Count never drops below one.
            UGUIListener.Get(Scenes.Button("Less", panel, "-")).onClick = go => { count = System.Math.Max(count - 1, 1); show(); };
            UGUIListener.Get(Scenes.Button("Launch", panel, "Launch")).onClick = go =>
            {
                // Only a squad whose move type is FinishLanding can be launched, and the first
                // such squad in list order is picked.
                NFL_PlaneSquad squad = carrier.FlyingSquads.FirstOrDefault(s => s.m_CurrentMoveType == NFL_PlaneSquad.MoveType.FinishLanding);
                // The weapon's position is looked up in the first plane entry's PlaneWeaponID.
                // Array.IndexOf gives -1 when it is absent.
                int weapon = System.Array.IndexOf(carrier.shipData.planeData[0].PlaneWeaponID, carrier.CarriedPlaneData[slot].WeaponUsed[0]);
                // Code 1 stands for "no squad available". Otherwise the squad's own check decides.
                // The load is count times the first WeaponPerCount: 4 planes at 2 each ask for 8.
                int code = squad == null ? 1 : squad.CheckDeckAvailable(slot, count, weapon, count * carrier.CarriedPlaneData[slot].WeaponPerCount[0], false);
                // Only code 0 names the squad; every other code is shown as a number.
                result.text = code == 0 ? "Squad " + squad.sqID + " prepares" : "Cannot launch (" + code + ")";
            };
            UGUIListener.Get(Scenes.Button("Takeoff", panel, "Takeoff")).onClick = go =>
            {
                // Every squad that reports it is ready takes off, so one click can send several
                // squads.
                foreach (NFL_PlaneSquad squad in carrier.FlyingSquads.Where(s => s.CheckReadyToTakeoff()))
                {
                    squad.FlightDeckSquadTakeoff();
                }
            };
            UGUIListener.Get(Scenes.Button("Attack", panel, "Attack")).onClick = go =>
            {
                // The target is the nearest ship of another team that is not sunk, measured from
                // the carrier.
                Wars_ShipLocalValue enemy = Object.FindObjectsOfType<Wars_ShipLocalValue>().Where(s => s.playerTeam != carrier.playerTeam && !s.sunk)
                    .OrderBy(s => Vector3.Distance(s.transform.position, carrier.transform.position)).FirstOrDefault();
                // When no enemy is found the filter is false for every squad, so nothing is
                // ordered.
                foreach (NFL_PlaneSquad squad in carrier.FlyingSquads.Where(s => s.IsFlying && enemy != null))
                {
                    // Weapon type 2 is sent on a torpedo run; every other type, or a squad with no
                    // weapon data, is sent on a bombing run.
                    if (squad.WeaponData != null && squad.WeaponData.WeaponType == 2)
                    {
                        squad.TorpedoTarget(enemy.transform);
                    }
                    else
                    {
                        squad.BombingTarget(enemy.transform);
                    }
                }
            };
            UGUIListener.Get(Scenes.Button("Return", panel, "Return")).onClick = go =>
            {
                // Every squad of the carrier is told to return, whatever its current state.
                foreach (NFL_PlaneSquad squad in carrier.FlyingSquads)
                {
                    squad.BackToCarrier();
                }
            };
            // Draws the first choice and reports it once, so the deck panel shows the default
            // before any click.
            show();
        }
    }
}
