/*
 * Central audio hub built on AudioController. It keeps one persistent instance and reads the
 * NFLMusic and NFLAudio PlayerPrefs flags before playing. It changes volumes when those switches
 * fire through EventClass. Scene changes start or stop looping ambience by name. Gun and bullet
 * sounds are filtered by horizontal distance from the main camera, with gun clips chosen from
 * config rows by distance band, and each frame one flight sound per nearby plane is moved, created
 * or released to match current plane positions.
 */
using UnityEngine;
using System.Collections.Generic;
using NFLCfg;

public class SourceManager3 : MonoBehaviour
{
    /// <summary>
    /// Set to the first instance to wake; the scene handler and other callers reach this component
    /// through it.
    /// </summary>
    public static SourceManager3 ins;

    /// <summary>
    /// Last object returned by PlayMusic; OnMusicSwitchChange adjusts its AudioSource volume and
    /// CurrentMusicAudioObj exposes it.
    /// </summary>
    private AudioObject curPlayingMusicAudioObj;

    [HideInInspector]
    public string MenuMusicName;

    /// <summary>
    /// Maps plane id to its flight sound; an entry may hold null if AudioController.Play returned
    /// none, and such entries are skipped when moving or releasing.
    /// </summary>
    private Dictionary<int, AudioObject> PlaneSoundDic = new Dictionary<int, AudioObject>();

    private void Awake()
    {
        // A scene loaded again brings another copy: the first one stays and the copy goes.
        if (ins != null && ins != this)
        {
            Destroy(gameObject);
            return;
        }
        ins = this;
        // Survives scene loads so that OnChangeScene can switch the ambience.
        DontDestroyOnLoad(this.gameObject);
        EventClass.OnMusicSwitchChange += OnMusicSwitchChange;
        EventClass.OnAudioSwitchChange += OnAudioSwitchChange;
        EventClass.OnChangeScene += OnChangeScene;
    } 

    /// <summary>
    /// Unsubscribes so the static events keep no handlers of a destroyed copy; removing a handler
    /// that was never added does nothing.
    /// </summary>
    private void OnDestroy()
    {
        EventClass.OnMusicSwitchChange -= OnMusicSwitchChange;
        EventClass.OnAudioSwitchChange -= OnAudioSwitchChange;
        EventClass.OnChangeScene -= OnChangeScene;
    }
    
    void Update () {
        PlayNearAllPlanesSound();
    }

    /// <summary>
    /// Picks an ambience set by scene name: Menu plays port, sea and wind and stops the level sea
    /// loop, BattleMap01 does the reverse, and any other scene stops all four.
    /// </summary>
    private void OnChangeScene()
    {
        string curSceneName = ChangeScenePanel.GetNowSceneName();
        if (curSceneName.Equals("Menu"))
        {
            ins.Play2DSound("Amb_port0");
            ins.Play2DSound("Amb_sea0");
            ins.Play2DSound("Amb_wind_normal");
            ins.Stop2DSound("Amb_sea_level0");
        }
        else if (curSceneName.Equals("BattleMap01"))
        {
            if (ins != null)
            {
                ins.Stop2DSound("Amb_port0");
                ins.Stop2DSound("Amb_sea0");
                ins.Stop2DSound("Amb_wind_normal");
                ins.Play2DSound("Amb_sea_level0");
            }
        }
        else
        {
            if (ins != null)
            {
                ins.Stop2DSound("Amb_port0");
                ins.Stop2DSound("Amb_sea0");
                ins.Stop2DSound("Amb_wind_normal");
                ins.Stop2DSound("Amb_sea_level0");
            }
        }
    }

    private void OnMusicSwitchChange(int state)
    {
        // Unity's null check catches a destroyed component, and an inactive object ignores the
        // switch.
        if (this == null || !this.gameObject.activeSelf)
        {
            return;
        }
        // Any state other than 1 drops the music to a near-zero volume instead of stopping it, so
        // switching back only needs a volume change.
        float volume = state == 1 ? 0.2513588f : 0.000001f;
        if (curPlayingMusicAudioObj != null)
        {
            curPlayingMusicAudioObj.transform.GetComponent<AudioSource>().volume = volume;
        }
    }

    private void OnAudioSwitchChange(int state)
    {
        if (this == null || !this.gameObject.activeSelf)
        {
            return;
        }
        // State 1 sets both category volumes to full, anything else to zero.
        float ratio = state == 1 ? 1f : 0.000f;
        AudioController.SetCategoryVolume("2D", ratio);
        AudioController.SetCategoryVolume("3D", ratio);
    }

    #region 新手引导音效接口

    /// <summary>
    /// A missing NFLAudio key reads as 0, so the object is hidden; values other than 0 or 1 leave
    /// it unchanged.
    /// </summary>
    public void  SwitchTutoalAudio(GameObject SFX)
         {
        if (PlayerPrefs.GetInt("NFLAudio") == 1)
        {
            SFX.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("NFLAudio") == 0)
        {
            SFX.SetActive(false);
        }
    }

        #endregion








    public AudioObject CurrentMusicAudioObj
    {
        get
        {
            return curPlayingMusicAudioObj;
        }
    }

    /// <summary>
    /// A missing NFLMusic key is written as 1, so music is on by default; flag 1 plays at 0.75, any
    /// other value at a near-zero rate so the track still starts and OnMusicSwitchChange can raise
    /// it later.
    /// </summary>
    public void PlayMusic(string musicName)
    {
        int value = -1;
        if (!PlayerPrefs.HasKey("NFLMusic"))
        {
            PlayerPrefs.SetInt("NFLMusic", 1);
            PlayerPrefs.Save();
            value = 1;
        }
        else
        {
            value = PlayerPrefs.GetInt("NFLMusic");
        }

        float volumeRate = value == 1 ? 0.75f : 0.000001f;

        curPlayingMusicAudioObj = AudioController.PlayMusic(musicName, volumeRate);
    }

    /// <summary>
    /// Uses the same default as PlayMusic for NFLAudio; flag 0 skips the sound, 1 plays at full
    /// rate, other values at near zero, positioned on this persistent object's transform.
    /// </summary>
    public void Play2DSound(string soundName)
    {
        int value = -1;
        if (!PlayerPrefs.HasKey("NFLAudio"))
        {
            PlayerPrefs.SetInt("NFLAudio", 1);
            PlayerPrefs.Save();
            value = 1;
        }
        else
        {
            value = PlayerPrefs.GetInt("NFLAudio");
        }

        if (value == 0)
        {
            return;
        }

        float volumeRate = value == 1 ? 1f : 0.000001f;

        AudioController.Play(soundName, this.transform, volumeRate);
    }

    /// <summary>
    /// Stops by name with a 0.1 second fade-out, ignoring the audio flag, so scene changes can
    /// silence loops even when sound is off.
    /// </summary>
    public void Stop2DSound(string soundName)
    {
        AudioController.Stop(soundName, 0.1f);
    }

    public bool Get2DSoundState(string soundName)
    {
        return AudioController.IsPlaying(soundName);
    }

    /// <summary>
    /// Plays nothing without a local player or unless NFLAudio is exactly 1, and a missing key
    /// reads as 0; the clip path comes from the first config row of this gun whose m_Type matches
    /// the type from GetCurGunSoundType.
    /// </summary>
    public void Play3DGunSound(Wars_LocalGunData Gun, Vector3 pos, Vector3 dir)
    {
        if( NFLSceneManager.player== null )
        {
            return;
        }

        if( PlayerPrefs.GetInt( "NFLAudio" ) != 1 )
        {
            return;
        }
        
        int soundType = GetCurGunSoundType(Gun);

        if (soundType == 0)
        {
            return;
        }

        List<WarsGunSoundCfg> gunSoundList = Singleton<CfgMgr>.Instance.GetFromMultipleDic<WarsGunSoundCfg>(CfgType.WarsGunSound, Gun.gunData.gunID);

        // An empty name means no row matched, so nothing plays.
        string gunSoundName = string.Empty;
        for (int i = 0; i < gunSoundList.Count;i++ )
        {
            if (gunSoundList[i].m_Type == soundType)
            {
                gunSoundName = gunSoundList[i].Path;
                break;
            }
        }

        if (gunSoundName.Equals(string.Empty))
        {
            return;
        }
        AudioController.Play(gunSoundName, pos, null);
    }

    /// <summary>
    /// Guns on the local player's own ship, matched by seatID, give type 1. Otherwise the first row
    /// whose squared, DistanceRate-scaled MinDistance to MaxDistance band holds the ship's squared
    /// camera distance gives the type, and 0 means no band matched. Example: with rate 1 and a 10
    /// to 50 row, a ship 30 units away gives 900, inside 100 to 2500.
    /// </summary>
    private int GetCurGunSoundType(Wars_LocalGunData Gun)
    {
        int soundType = 0;
        if (Gun.gunObject.shipValue.seatID == NFLSceneManager.player.seatID)
        {
            soundType = 1;
        }
        else
        {
            Vector2 cameraToShip = new Vector2(
                Gun.gunObject.shipValue.transform.position.x - Camera.main.transform.position.x,
                Gun.gunObject.shipValue.transform.position.z - Camera.main.transform.position.z);
            // Squared XZ distance ignores height and avoids a square root; the bounds below are
            // squared to match.
            float cameraToShipSqr =  cameraToShip.x * cameraToShip.x + cameraToShip.y * cameraToShip.y;

            List<WarsGunSoundCfg> gunSoundList = Singleton<CfgMgr>.Instance.GetFromMultipleDic<WarsGunSoundCfg>(CfgType.WarsGunSound, Gun.gunData.gunID);

            if (gunSoundList != null)
            {
                for (int i = 0; i < gunSoundList.Count; i++)
                {
                    if (cameraToShipSqr >= gunSoundList[i].MinDistance * Wars_Values.DistanceRate * gunSoundList[i].MinDistance * Wars_Values.DistanceRate
                        && cameraToShipSqr <= gunSoundList[i].MaxDistance * Wars_Values.DistanceRate * gunSoundList[i].MaxDistance * Wars_Values.DistanceRate)
                    {
                        soundType = gunSoundList[i].m_Type;
                        break;
                    }
                }
            }
        }
        return soundType;
    }

    public void Play3DBulletSound(string soundName, Vector3 curPos)
    {
        if (PlayerPrefs.GetInt("NFLAudio") != 1)
        {
            return;
        }
        // Without a local player the distance cut is skipped and the sound plays.
        if (NFLSceneManager.player != null)
        {
            Vector2 cameraToBullet = new Vector2(
                curPos.x - Camera.main.transform.position.x,
                curPos.z - Camera.main.transform.position.z);
            // The sum is the squared XZ distance, so 202500 drops bullets more than 450 units away
            // horizontally.
            if ((cameraToBullet.x * cameraToBullet.x + cameraToBullet.y * cameraToBullet.y) > 202500)
            {
                return;
            }
        }
        AudioController.Play(soundName, curPos, null);
    }

    /// <summary>
    /// Only the audio flag is checked; there is no distance cut.
    /// </summary>
    public void PlayOther3DSound(string soundName, Vector3 soundPos)
    {
        if( PlayerPrefs.GetInt( "NFLAudio" ) != 1 )
        {
            return;
        }

        AudioController.Play(soundName, soundPos, null);
    }

    /// <summary>
    /// Fetches plane positions within 5000 of the player, keyed by id. Known ids get their sound
    /// moved, new ids get a flight sound at volumeRate, and ids no longer returned have their sound
    /// released to the object pool and their entry removed; a null or empty result releases all of
    /// them.
    /// </summary>
    private void PlayNearAllPlanesSound()
    {
        int value = -1;
        if (!PlayerPrefs.HasKey("NFLAudio"))
        {
            PlayerPrefs.SetInt("NFLAudio", 1);
            PlayerPrefs.Save();
            value = 1;
        }
        else
        {
            value = PlayerPrefs.GetInt("NFLAudio");
        }

        // Returning here skips all bookkeeping, so sounds already playing keep their last position
        // and stay in the dictionary.
        if (value == 0)
        {
            return;
        }

        float volumeRate = value == 1 ? 1f : 0.000001f;


        Dictionary<int, Vector3> planeNearbyPositionList = Singleton<CommonFunc>.Instance.GetPlayerNearbyPlanesPostion(5000f);
        if (planeNearbyPositionList != null && planeNearbyPositionList.Count != 0)
        {
            foreach (int id in planeNearbyPositionList.Keys)
            {
                if (PlaneSoundDic.ContainsKey(id))
                {
                    if (PlaneSoundDic[id] != null)
                    {
                        PlaneSoundDic[id].transform.position = planeNearbyPositionList[id];
                    }
                }
                else
                {
                    // The result is stored even if null, so that plane is not retried until it
                    // leaves range and returns.
                    AudioObject audioObject = AudioController.Play("Amb_The_flight_of_plane", planeNearbyPositionList[id], null, volumeRate);
                    PlaneSoundDic.Add(id, audioObject);
                }
            }
            if (PlaneSoundDic != null)
            {
                // Keys are copied because entries are removed during the loop.
                List<int> ids = new List<int>(PlaneSoundDic.Keys);
                foreach (int id in ids)
                {
                    if (!planeNearbyPositionList.ContainsKey(id))
                    {
                        if (PlaneSoundDic[id] != null)
                        {
                            ObjectPoolController.Destroy(PlaneSoundDic[id].gameObject);
                        }
                        PlaneSoundDic.Remove(id);
                    }
                }
            }
        }
        else
        {
            if (PlaneSoundDic != null && PlaneSoundDic.Count != 0)
            {
                List<int> ids = new List<int>(PlaneSoundDic.Keys);
                foreach (int id in ids)
                {
                    if (PlaneSoundDic[id] != null)
                    {
                        ObjectPoolController.Destroy(PlaneSoundDic[id].gameObject);
                    }
                    PlaneSoundDic.Remove(id);
                }
            }
        }
        planeNearbyPositionList = null;
    }
}
