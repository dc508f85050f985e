/*
 * Drives SourceManager2 through a built scene. The constructor registers an event manager and maps
 * sound names to resource paths. It fills Resources with generated clips and sound prefabs, wires
 * the manager's music switch, 2D parent and Click2 listener, then sets up a player ship and the
 * audio setting. Each test calls the manager's play, preload, stop and clear methods, then checks
 * which objects play, where they sit and how they react to the audio and music switches.
 * PlayingCopies finds pooled 3D sounds by their cloned prefab name, and PlayingGun finds gun
 * sounds by their own names.
 */
using System.Collections.Generic;
using System.Linq;
using Fabric;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SourceManager2Tests : SceneTest
    {
        /// <summary>
        /// The manager under test, built afresh for every test by the constructor and shared by its
        /// methods.
        /// </summary>
        private readonly SourceManager2 m_Sound;
        private readonly Wars_ShipLocalValue m_Player;

        public SourceManager2Tests()
        {
            // The event manager is made before any listener below, so it already exists when they
            // wake.
            Make("EventManager", null, typeof(EventManager));
            // Every sound name the tests use maps to a path: 2D and music names to plain clips
            // under Audio, 3D names to prefabs under Sound; the missing-resource test overwrites
            // entries of this map.
            Wars_Values.AudioPathDic = new Dictionary<string, string>
            {
                { "Click2", "Audio/Click2" }, { "Music_Login", "Audio/Music_Login" }, { "Music_Main01", "Audio/Music_Main01" },
                { "Explosion", "Sound/Explosion" }, { "Amb_The_flight_of_plane", "Sound/Plane" },
                { "Gun_Main_Self", "Sound/GunSelf" }, { "Gun_Main_Near", "Sound/GunNear" }, { "Gun_Main_Middle", "Sound/GunMiddle" }, { "Gun_Main_Far", "Sound/GunFar" },
                { "Bullet_Explode_Water", "Sound/Water" }, { "Bullet_Explode_Hit", "Sound/Hit" },
            };
            foreach (string clip in new[] { "Audio/Click2", "Audio/Music_Login", "Audio/Music_Main01" })
            {
                // 88200 samples at 44100 Hz on one channel make a 2 second clip, which is the
                // length GetSoundLength reports for Click2 and why a 2.5 second wait outlasts a
                // Click2 play.
                Resources.Add(clip, AudioClip.Create(clip, 88200, 1, 44100, false));
            }
            foreach (string prefab in new[] { "Sound/Explosion", "Sound/Plane", "Sound/GunSelf", "Sound/GunNear", "Sound/GunMiddle", "Sound/GunFar", "Sound/Water", "Sound/Hit" })
            {
                // Only the plane engine prefab loops, so it keeps playing while the other prefabs
                // end with their half-second clip.
                Resources.Add(prefab, SoundPrefab(prefab, prefab == "Sound/Plane"));
            }

            GameObject root = Make("SourceManager");
            // Unity defers Awake of a component added to an inactive object until activation, so
            // SourceManager2 wakes only at the SetActive(true) below, with MusicCom, the clip
            // lists and AudioParent already assigned.
            root.SetActive(false);
            m_Sound = root.AddComponent<SourceManager2>();
            m_Sound.MusicCom = Make("MusicCom", root.transform, typeof(SwitchComponent), typeof(EventListener));
            // The music switch answers the event name Music; its login and main01 children are the
            // tracks PlayMusicSound2 is asked for by name.
            m_Sound.MusicCom.GetComponent<EventListener>()._eventName = "Music";
            Make("login", m_Sound.MusicCom.transform, typeof(AudioComponent));
            Make("main01", m_Sound.MusicCom.transform, typeof(AudioComponent));
            // Each track's clip list names entries of the path map whose Audio clips were added
            // above.
            m_Sound.loginClips = new List<string> { "Music_Login" };
            m_Sound.main01Clips = new List<string> { "Music_Main01" };
            m_Sound.AudioParent = Make("AudioParent", root.transform).transform;
            // Click2 is the only 2D sound object under AudioParent, and its listener's event name
            // matches the sound name the 2D test plays.
            GameObject click = Make("Click2", m_Sound.AudioParent, typeof(AudioComponent), typeof(EventListener));
            click.GetComponent<EventListener>()._eventName = "Click2";
            root.SetActive(true);

            // The player ship gets seat 1 and is registered as the scene's player on
            // SYRITRASceneManager.
            m_Player = Make("PlayerShip", null, typeof(Wars_ShipLocalValue)).GetComponent<Wars_ShipLocalValue>();
            m_Player.seatID = 1;
            Make("SceneManager", null, typeof(NFLSceneManager));
            SYRITRASceneManager.player = m_Player;
            // Audio starts on; tests that need it off set this key to 0 themselves.
            PlayerPrefs.SetInt("SYRITRAAudio", 1);
        }

        // A sound prefab as the Resources hold it: a Fabric group with a listener, and the clip on
        // its "AudioSource_1" child.
        private static GameObject SoundPrefab(string name, bool loop)
        {
            // The prefab is set inactive once made, so it serves as a template in Resources rather
            // than a live scene object.
            GameObject prefab = Make(name, null, typeof(Fabric.Component), typeof(EventListener));
            prefab.SetActive(false);
            GameObject source = Make("AudioSource_1", prefab.transform, typeof(AudioSource), typeof(AudioComponent));
            source.GetComponent<AudioSource>().loop = loop;
            // 22050 samples at 44100 Hz give each prefab a 0.5 second clip, which the pool test's
            // 0.6 second waits outlast.
            source.GetComponent<AudioComponent>().AudioClip = AudioClip.Create(name, 22050, 1, 44100, false);
            return prefab;
        }

        private static GameObject[] PlayingCopies(string prefab)
        {
            // Instantiate names a copy after its source plus (Clone), so this counts only pooled
            // copies of that prefab that are playing; stopped copies still in the pool are left
            // out.
            return Engine.Objects.Where(g => g.name == prefab + "(Clone)" && g.GetComponent<Fabric.Component>().IsPlaying()).ToArray();
        }

        private static IEnumerable<GameObject> PlayingGun(string name)
        {
            // Gun sound objects carry their own names with no clone suffix, so they are matched by
            // exact name.
            return Engine.Objects.Where(g => g.name == name && g.GetComponent<Fabric.Component>().IsPlaying());
        }

        [Fact]
        public void Other_3D_sounds_play_from_a_pool_and_come_back_to_it_when_finished()
        {
            Engine.RunFrame(Frame);
            m_Sound.PlayOther3DSound("Explosion", new Vector3(3, 0, 4));
            GameObject first = PlayingCopies("Sound/Explosion").Single();
            Assert.Equal(new Vector3(3, 0, 4), first.transform.position);

            // After 0.6 s the 0.5 s clip has ended and no copy plays; the next call must reuse
            // that same object rather than clone a new one.
            Run(0.6f);
            Assert.Empty(PlayingCopies("Sound/Explosion"));
            m_Sound.PlayOther3DSound("Explosion", new Vector3(9, 0, 9));
            Assert.Same(first, PlayingCopies("Sound/Explosion").Single());

            // With the audio setting at 0, a play call starts nothing once the earlier copy has
            // run out.
            PlayerPrefs.SetInt("SYRITRAAudio", 0);
            Run(0.6f);
            m_Sound.PlayOther3DSound("Explosion", Vector3.zero);
            Assert.Empty(PlayingCopies("Sound/Explosion"));
        }

        [Fact]
        public void Bullet_and_gun_sounds_are_preloaded_and_chosen_by_distance_with_one_event_name_each()
        {
            Engine.RunFrame(Frame);
            // Both preloads plus one explosion create every pooled listener; all event names must
            // differ, so no two pooled copies answer one event.
            m_Sound.PreReload3DBulletSourceObjs();
            m_Sound.PreReload3DGunSourceObjs(1001);
            m_Sound.PlayOther3DSound("Explosion", Vector3.zero);
            string[] names = Object.FindObjectsOfType<EventListener>().Select(l => l._eventName).ToArray();
            Assert.Equal(names.Length, names.Distinct().Count());

            // A Water sound 251 units out is skipped, while one at (100, 0, 100), about 141.4
            // units from the origin, plays once.
            m_Sound.Play3DBulletSound("Bullet_Explode_Water", new Vector3(251, 0, 0));
            Assert.Empty(PlayingCopies("Sound/Water"));
            m_Sound.Play3DBulletSound("Bullet_Explode_Water", new Vector3(100, 0, 100));
            Assert.Single(PlayingCopies("Sound/Water"));

            // Gun sound objects are named "gunID_type": 1 for the own ship whatever the distance.
            m_Sound.Play3DGunSound(Gun(1, new Vector3(900, 0, 0)), new Vector3(1, 0, 0), Vector3.right);
            // The own-ship gun sound sits at the position passed to the call, not at the ship 900
            // units away.
            Assert.Equal(new Vector3(1, 0, 0), PlayingGun("1001_1").Single().transform.position);
            // 300 units: 300² / 50 = 1800, inside the middle band 20²..60².
            m_Sound.Play3DGunSound(Gun(2, new Vector3(300, 0, 0)), Vector3.zero, Vector3.forward);
            // Only the middle band's object plays; the near band's stays silent.
            Assert.Single(PlayingGun("1001_3"));
            Assert.Empty(PlayingGun("1001_2"));
        }

        [Fact]
        public void Engine_loops_follow_the_planes_near_the_player_and_the_audio_switch()
        {
            // The squad belongs to a second ship on seat 5, not to the player's seat 1.
            Wars_ShipLocalValue carrier = Make("Carrier", null, typeof(Wars_ShipLocalValue)).GetComponent<Wars_ShipLocalValue>();
            carrier.seatID = 5;
            Make("Formation", null, typeof(NFL_PlaneFormation)).tag = "PlaneFormation";
            GameObject squad = Make("Squad", null, typeof(NFL_PlaneSquad));
            squad.transform.position = new Vector3(800, 100, 0);
            carrier.FlyingSquads.Add(squad.GetComponent<NFL_PlaneSquad>());

            Engine.RunFrame(Frame);
            // One frame is enough for a single looping plane copy to start at the squad's
            // position.
            GameObject loop = PlayingCopies("Sound/Plane").Single();
            Assert.Equal(squad.transform.position, loop.transform.position);
            // Turning the audio switch off mutes the running loop instead of stopping it.
            EventClass.OnAudioSwitchChange(0);
            Assert.Equal(0f, loop.GetComponentInChildren<AudioSource>().volume);

            // Once its squad is inactive, the loop object is deactivated on the next frame.
            squad.SetActive(false);
            Engine.RunFrame(Frame);
            Assert.False(loop.activeSelf);
        }

        [Fact]
        public void Sounds_without_a_resource_are_skipped_and_the_rest_still_play()
        {
            // Two names get empty paths and the plane engine a path with no resource, so
            // explosion, far gun and engine loop have nothing to load; none of the calls below may
            // throw and the frame must still run.
            Wars_Values.AudioPathDic["Explosion"] = "";
            Wars_Values.AudioPathDic["Gun_Main_Far"] = "";
            Wars_Values.AudioPathDic["Amb_The_flight_of_plane"] = "Sound/Missing";
            Wars_ShipLocalValue carrier = Make("Carrier", null, typeof(Wars_ShipLocalValue)).GetComponent<Wars_ShipLocalValue>();
            Make("Formation", null, typeof(NFL_PlaneFormation)).tag = "PlaneFormation";
            carrier.FlyingSquads.Add(Make("Squad", null, typeof(NFL_PlaneSquad)).GetComponent<NFL_PlaneSquad>());
            Engine.RunFrame(Frame);

            m_Sound.PlayOther3DSound("Explosion", Vector3.zero);
            m_Sound.PreReload3DGunSourceObjs(1001);
            // 1000 units: the far band, whose sound has no resource.
            m_Sound.Play3DGunSound(Gun(2, new Vector3(1000, 0, 0)), Vector3.zero, Vector3.forward);
            // The own-ship gun, whose path is intact, still plays after those failures.
            m_Sound.Play3DGunSound(Gun(1, Vector3.zero), Vector3.zero, Vector3.forward);
            Assert.Single(PlayingGun("1001_1"));
        }

        [Fact]
        public void A_copy_from_a_scene_loaded_again_goes_and_the_first_manager_stays()
        {
            // A second SourceManager2 removes its own object; Unity's overloaded equality makes
            // the destroyed object compare equal to null.
            GameObject copy = Make("SourceManager", null, typeof(SourceManager2));
            Assert.True(copy == null);
            // The static instance still points at the first manager.
            Assert.Same(m_Sound, SourceManager2.ins);
        }

        [Fact]
        public void Sounds_2D_play_stop_report_and_follow_the_switch_and_tutorial_setting()
        {
            // Click2 reports playing with its 2 second length, and not playing after a stop.
            m_Sound.PlayAudioSound("Click2");
            Assert.True(m_Sound.GetAudioSoundStatus("Click2"));
            Assert.Equal(2f, m_Sound.GetSoundLength("Click2"));
            m_Sound.StopAudioSound("Click2");
            Assert.False(m_Sound.GetAudioSoundStatus("Click2"));

            m_Sound.PlayAudioSound("Click2");
            // Setting the audio switch to 0 mutes the playing Click2 source.
            EventClass.OnAudioSwitchChange(0);
            Assert.Equal(0f, m_Sound.AudioParent.Find("Click2").GetComponent<AudioSource>().volume);

            GameObject sfx = Make("SFX");
            // With the audio setting at 0, SwitchTutoalAudio deactivates the given object, and
            // after a Click2 play nothing is playing once the 2 second clip would be over.
            PlayerPrefs.SetInt("SYRITRAAudio", 0);
            m_Sound.SwitchTutoalAudio(sfx);
            Assert.False(sfx.activeSelf);
            m_Sound.PlayAudioSound("Click2");
            Run(2.5f);
            Assert.False(m_Sound.GetAudioSoundStatus("Click2"));
        }

        [Fact]
        public void Scene_music_switches_tracks_without_restarting_and_follows_the_music_switch()
        {
            // Both tracks are children of MusicCom made in the constructor.
            Transform login = m_Sound.MusicCom.transform.Find("login");
            Transform main = m_Sound.MusicCom.transform.Find("main01");
            m_Sound.PlayMusicSound2("login");
            Assert.True(login.GetComponent<AudioComponent>().IsPlaying());
            // Playing music stores 1 under SYRITRAMusic.
            Assert.Equal(1, PlayerPrefs.GetInt("SYRITRAMusic"));

            m_Sound.PlayMusicSound2("main01");
            Assert.True(main.GetComponent<AudioComponent>().IsPlaying());
            // Asking for main01 starts that track and stops login.
            Assert.False(login.GetComponent<AudioComponent>().IsPlaying());

            EventClass.OnMusicSwitchChange(0);
            // The music switch mutes the current track without stopping it.
            Assert.Equal(0f, main.GetComponent<AudioSource>().volume);

            // After StopBgm, the login track can be started again.
            m_Sound.StopBgm();
            Assert.False(main.GetComponent<AudioComponent>().IsPlaying());
            m_Sound.PlayMusicSound2("login");
            Assert.True(login.GetComponent<AudioComponent>().IsPlaying());
        }

        [Fact]
        public void Clearing_the_pools_destroys_the_pooled_objects_and_forgets_2D_clips()
        {
            // The pools exist only after the preloads, so a Water clone must be present before the
            // clear.
            Engine.RunFrame(Frame);
            m_Sound.PreReload3DBulletSourceObjs();
            m_Sound.PreReload3DGunSourceObjs(1001);
            m_Sound.PlayAudioSound("Click2");
            Assert.NotEmpty(Engine.Objects.Where(g => g.name == "Sound/Water(Clone)"));

            m_Sound.ClearAllSourceObjs();
            // Clearing destroys the bullet clones and the gun objects named after gun id 1001, and
            // drops the clip of the 2D Click2 object.
            Assert.Empty(Engine.Objects.Where(g => g.name == "Sound/Water(Clone)" || g.name.StartsWith("1001_")));
            Assert.Null(m_Sound.AudioParent.Find("Click2").GetComponent<AudioComponent>().AudioClip);
        }
    }
}
