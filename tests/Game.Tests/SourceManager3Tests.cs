/*
 * Checks SourceManager3, which plays sound through the audio toolkit's AudioController. The
 * constructor builds an inactive controller with Music, 2D and 3D categories, activates it and
 * keeps it across scene loads. It then makes the manager, a tagged main camera and a player ship
 * registered on NFLSceneManager. Tests call the manager and look up playing AudioObjects by audio
 * id. They check volume, parent, position and lifetime against the NFLMusic and NFLAudio settings,
 * the switch events, the distance bands and scene changes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SourceManager3Tests : SceneTest
    {
        private readonly SourceManager3 m_Sound;
        private readonly Wars_ShipLocalValue m_Player;

        public SourceManager3Tests()
        {
            // What the start scene holds for sound: the audio toolkit's controller and the manager.
            GameObject audio = Make("AudioController");
            // The controller stays inactive until its categories are set; Unity defers Awake on an
            // inactive object, so it wakes with its items in place.
            audio.SetActive(false);
            AudioController controller = audio.AddComponent<AudioController>();
            controller.AudioCategories = new[]
            {
                Category("Music", "login_interface", "main01"),
                Category("2D", "Amb_port0", "Amb_sea0", "Amb_wind_normal", "Amb_sea_level0", "Click2"),
                Category("3D", "Gun_Main_Self", "Gun_Main_Near", "Gun_Main_Middle", "Gun_Main_Far", "Bullet_Explode_Water", "Explosion", "Amb_The_flight_of_plane"),
            };
            // Only the last 3D item, the plane engine sound, loops, so the engine loop test can
            // see it keep playing.
            controller.AudioCategories[2].AudioItems.Last().Loop = true;
            audio.SetActive(true);
            // Kept across scene loads, so the tests that change scene still find the controller.
            Object.DontDestroyOnLoad(audio);
            m_Sound = Make("SourceManager", null, typeof(SourceManager3)).GetComponent<SourceManager3>();
            GameObject cam = Make("Main Camera", null, typeof(Camera));
            // Tagged MainCamera so Camera.main finds it; bullet sounds are judged by their
            // distance from this camera.
            cam.tag = "MainCamera";
            m_Player = Make("PlayerShip", null, typeof(Wars_ShipLocalValue)).GetComponent<Wars_ShipLocalValue>();
            m_Player.seatID = 1;
            Make("SceneManager", null, typeof(NFLSceneManager));
            NFLSceneManager.player = m_Player;
        }

        private static AudioCategory Category(string name, params string[] items)
        {
            // Each name becomes one item of the category, so a category holds exactly the ids
            // listed.
            return new AudioCategory { Name = name, AudioItems = items.Select(i => new AudioItem { Name = i }).ToArray() };
        }

        private static AudioObject[] Playing(string id)
        {
            // Only AudioObjects with the given id that are still playing count.
            return Object.FindObjectsOfType<AudioObject>().Where(o => o.audioID == id && o.IsPlaying()).ToArray();
        }

        [Fact]
        public void Music_plays_by_the_music_setting_and_follows_its_switch()
        {
            m_Sound.PlayMusic("login_interface");
            Assert.Equal(1, PlayerPrefs.GetInt("NFLMusic"));
            AudioSource music = m_Sound.CurrentMusicAudioObj.GetComponent<AudioSource>();
            Assert.Equal(0.75f, music.volume);
            Assert.True(m_Sound.CurrentMusicAudioObj.IsPlaying());

            EventClass.OnMusicSwitchChange(0);
            // Switching music off leaves a tiny nonzero volume rather than 0, and switching it on
            // again gives a volume other than the starting 0.75.
            Assert.Equal(0.000001f, music.volume);
            EventClass.OnMusicSwitchChange(1);
            Assert.Equal(0.2513588f, music.volume);

            // With NFLMusic at 0, a new track starts at the muted volume.
            PlayerPrefs.SetInt("NFLMusic", 0);
            m_Sound.PlayMusic("main01");
            Assert.Equal(0.000001f, m_Sound.CurrentMusicAudioObj.GetComponent<AudioSource>().volume);
        }

        [Fact]
        public void Sounds_2D_play_under_the_manager_stop_with_a_fade_and_follow_the_audio_switch()
        {
            m_Sound.Play2DSound("Click2");
            Assert.Equal(1, PlayerPrefs.GetInt("NFLAudio"));
            Assert.True(m_Sound.Get2DSoundState("Click2"));
            AudioObject click = Playing("Click2").Single();
            // 2D sounds are parented to the manager's own transform.
            Assert.Same(m_Sound.transform, click.transform.parent);

            EventClass.OnAudioSwitchChange(0);
            Assert.Equal(0f, click.GetComponent<AudioSource>().volume);
            EventClass.OnAudioSwitchChange(1);
            Assert.Equal(1f, click.GetComponent<AudioSource>().volume);

            m_Sound.Stop2DSound("Click2");
            Assert.False(m_Sound.Get2DSoundState("Click2"));
            // After a stop the state reads false at once, but the object is destroyed only after
            // its fade, and is gone by 0.2 s.
            Run(0.2f);
            Assert.True(click == null);

            // With NFLAudio at 0, no Click2 starts.
            PlayerPrefs.SetInt("NFLAudio", 0);
            m_Sound.Play2DSound("Click2");
            Assert.Empty(Playing("Click2"));
        }

        [Fact]
        public void Gun_sounds_take_the_own_ship_or_the_distance_band_of_the_config()
        {
            PlayerPrefs.SetInt("NFLAudio", 1);
            // The own ship's gun sound plays at the position passed in, however far the ship is.
            m_Sound.Play3DGunSound(Gun(1, new Vector3(5000, 0, 0)), new Vector3(1, 2, 3), Vector3.forward);
            Assert.Equal(new Vector3(1, 2, 3), Playing("Gun_Main_Self").Single().transform.position);

            // 2000 units is 40 km-units: the middle band (20..60) scaled by DistanceRate 50.
            m_Sound.Play3DGunSound(Gun(2, new Vector3(0, 0, 2000)), Vector3.zero, Vector3.forward);
            Assert.Single(Playing("Gun_Main_Middle"));
            // 500 / 50 = 10, below 20, so the near band plays; 20000 / 50 = 400, and afterwards no
            // far object is playing.
            m_Sound.Play3DGunSound(Gun(3, new Vector3(500, 0, 0)), Vector3.zero, Vector3.forward);
            Assert.Single(Playing("Gun_Main_Near"));
            m_Sound.Play3DGunSound(Gun(4, new Vector3(20000, 0, 0)), Vector3.zero, Vector3.forward);
            Assert.Empty(Playing("Gun_Main_Far"));

            // Exactly one own-ship gun object is playing after the call with NFLAudio at 0.
            PlayerPrefs.SetInt("NFLAudio", 0);
            m_Sound.Play3DGunSound(Gun(1, Vector3.zero), Vector3.zero, Vector3.forward);
            Assert.Single(Playing("Gun_Main_Self"));
        }

        [Fact]
        public void Bullet_sounds_beyond_450_units_of_the_camera_are_skipped_and_other_sounds_play_where_asked()
        {
            PlayerPrefs.SetInt("NFLAudio", 1);
            // From the camera at the origin, (451, 50, 0) is about 453.8 units away and skipped,
            // while (300, 50, 300) is about 427.2 units away and plays.
            m_Sound.Play3DBulletSound("Bullet_Explode_Water", new Vector3(451, 50, 0));
            Assert.Empty(Playing("Bullet_Explode_Water"));
            m_Sound.Play3DBulletSound("Bullet_Explode_Water", new Vector3(300, 50, 300));
            Assert.Single(Playing("Bullet_Explode_Water"));

            // Other 3D sounds have no distance check here and play at the given point.
            m_Sound.PlayOther3DSound("Explosion", new Vector3(7, 0, 7));
            Assert.Equal(new Vector3(7, 0, 7), Playing("Explosion").Single().transform.position);
        }

        [Fact]
        public void Engine_loops_start_follow_and_stop_with_the_planes_near_the_player()
        {
            Wars_ShipLocalValue carrier = Make("Carrier", null, typeof(Wars_ShipLocalValue)).GetComponent<Wars_ShipLocalValue>();
            // The carrier takes seat 7, unlike the player's seat 1.
            carrier.seatID = 7;
            Make("Formation", null, typeof(NFL_PlaneFormation)).tag = "PlaneFormation";
            GameObject squad = Make("Squad", null, typeof(NFL_PlaneSquad));
            squad.transform.position = new Vector3(1000, 100, 0);
            carrier.FlyingSquads.Add(squad.GetComponent<NFL_PlaneSquad>());

            // With the squad 1000 units out, the loop starts at its position.
            Engine.RunFrame(Frame);
            AudioObject loop = Playing("Amb_The_flight_of_plane").Single();
            Assert.Equal(squad.transform.position, loop.transform.position);

            // At 2000 units the same loop follows the squad, and no second one starts.
            squad.transform.position = new Vector3(2000, 100, 0);
            Engine.RunFrame(Frame);
            Assert.Equal(squad.transform.position, loop.transform.position);
            Assert.Single(Playing("Amb_The_flight_of_plane"));

            // At 6000 units the loop object is destroyed within two frames.
            squad.transform.position = new Vector3(6000, 100, 0);
            Engine.RunFrames(2, Frame);
            Assert.True(loop == null);
        }

        [Fact]
        public void A_copy_from_a_scene_loaded_again_goes_so_the_ambience_plays_once()
        {
            // The manager from the reloaded scene removes itself, so only one Amb_port0 plays
            // after the change to Menu.
            Make("SourceManager", null, typeof(SourceManager3));
            ChangeScenePanel.ChangeScene("Menu");
            Engine.RunFrame(Frame);
            Assert.Single(Playing("Amb_port0"));
        }

        [Fact]
        public void Ambience_follows_the_scene_and_the_tutorial_sound_follows_the_setting()
        {
            // Menu brings the port, sea and wind ambience.
            ChangeScenePanel.ChangeScene("Menu");
            Engine.RunFrame(Frame);
            Assert.True(AudioController.IsPlaying("Amb_port0") && AudioController.IsPlaying("Amb_sea0") && AudioController.IsPlaying("Amb_wind_normal"));

            // BattleMap01 swaps to sea-level ambience and stops the port sound.
            ChangeScenePanel.ChangeScene("BattleMap01");
            Engine.RunFrame(Frame);
            Assert.True(AudioController.IsPlaying("Amb_sea_level0"));
            Assert.False(AudioController.IsPlaying("Amb_port0"));

            // Logo stops the sea-level ambience.
            ChangeScenePanel.ChangeScene("Logo");
            Engine.RunFrame(Frame);
            Assert.False(AudioController.IsPlaying("Amb_sea_level0"));

            GameObject sfx = Make("SFX");
            // SwitchTutoalAudio sets the object's active state from NFLAudio, first off and then
            // back on.
            PlayerPrefs.SetInt("NFLAudio", 0);
            m_Sound.SwitchTutoalAudio(sfx);
            Assert.False(sfx.activeSelf);
            PlayerPrefs.SetInt("NFLAudio", 1);
            m_Sound.SwitchTutoalAudio(sfx);
            Assert.True(sfx.activeSelf);
        }
    }
}
