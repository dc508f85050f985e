// Replacement for the ClockStone Audio Toolkit (third-party, not served by any registry): AudioController, the scene's audio configuration and static play/stop API; written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public AudioCategory[] AudioCategories;
    // Seconds over which PlayMusic fades out the music that was playing.
    public float MusicFadeOut = 0.5f;

    private static AudioController s_Instance;
    private readonly List<AudioObject> m_Playing = new List<AudioObject>();
    private AudioObject m_Music;

    internal AudioObject CurrentMusic
    {
        get { return m_Music; }
    }

    private void Awake()
    {
        s_Instance = this;
    }

    private void OnDestroy()
    {
        if (ReferenceEquals(s_Instance, this))
        {
            s_Instance = null;
        }
    }

    public static AudioObject PlayMusic(string audioID, float volume)
    {
        AudioController c = Live("PlayMusic(" + audioID + ")");
        if (c == null)
        {
            return null;
        }
        if (c.m_Music != null)
        {
            c.m_Music.FadeOut(c.MusicFadeOut);
        }
        c.m_Music = c.Create(audioID, volume, c.transform.position, c.transform);
        return c.m_Music;
    }

    public static AudioObject Play(string audioID, Transform parentObj, float volume)
    {
        AudioController c = Live("Play(" + audioID + ")");
        if (c == null)
        {
            return null;
        }
        Vector3 position = parentObj != null ? parentObj.position : c.transform.position;
        return c.Create(audioID, volume, position, parentObj);
    }

    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj)
    {
        return Play(audioID, worldPosition, parentObj, 1f);
    }

    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj, float volume)
    {
        AudioController c = Live("Play(" + audioID + ")");
        return c == null ? null : c.Create(audioID, volume, worldPosition, parentObj);
    }

    public static void Stop(string audioID, float fadeOutLength)
    {
        AudioController c = Live("Stop(" + audioID + ")");
        if (c == null)
        {
            return;
        }
        foreach (AudioObject o in c.m_Playing.ToArray())
        {
            if (o != null && o.audioID == audioID)
            {
                o.FadeOut(fadeOutLength);
            }
        }
    }

    public static bool IsPlaying(string audioID)
    {
        AudioController c = s_Instance;
        if (c == null)
        {
            return false;
        }
        foreach (AudioObject o in c.m_Playing)
        {
            if (o != null && o.audioID == audioID && o.IsPlaying() && !o.IsFadingOut)
            {
                return true;
            }
        }
        return false;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        AudioController c = Live("SetCategoryVolume(" + name + ")");
        AudioCategory category = c == null ? null : c.FindCategory(name);
        if (category == null)
        {
            if (c != null)
            {
                Debug.LogWarning("AudioController: no audio category '" + name + "'");
            }
            return;
        }
        category.Volume = volume;
        foreach (AudioObject o in c.m_Playing)
        {
            if (o != null && o.category == category)
            {
                o.ApplyVolume();
            }
        }
    }

    internal static void Forget(AudioObject o)
    {
        if (!ReferenceEquals(s_Instance, null))
        {
            s_Instance.m_Playing.Remove(o);
        }
    }

    private static AudioController Live(string call)
    {
        if (s_Instance == null)
        {
            Debug.LogWarning("AudioController: " + call + " without an AudioController in the scene");
            return null;
        }
        return s_Instance;
    }

    private AudioCategory FindCategory(string name)
    {
        if (AudioCategories != null)
        {
            foreach (AudioCategory category in AudioCategories)
            {
                if (category != null && category.Name == name)
                {
                    return category;
                }
            }
        }
        return null;
    }

    private AudioObject Create(string audioID, float volume, Vector3 position, Transform parent)
    {
        AudioCategory category = null;
        AudioItem item = null;
        foreach (AudioCategory cat in AudioCategories ?? new AudioCategory[0])
        {
            foreach (AudioItem it in (cat != null ? cat.AudioItems : null) ?? new AudioItem[0])
            {
                if (item == null && it != null && it.Name == audioID)
                {
                    category = cat;
                    item = it;
                }
            }
        }
        if (item == null)
        {
            Debug.LogWarning("AudioController: no audio item '" + audioID + "'");
            return null;
        }
        if (item.Clip == null)
        {
            item.Clip = Resources.Load<AudioClip>(item.Name);
        }

        GameObject go = new GameObject(audioID);
        go.transform.position = position;
        if (parent != null)
        {
            go.transform.SetParent(parent, true);
        }
        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = item.Clip;
        source.loop = item.Loop;
        AudioObject o = go.AddComponent<AudioObject>();
        o.audioID = audioID;
        o.category = category;
        o.volumeItem = volume * item.Volume;
        m_Playing.Add(o);
        o.Begin(item.Loop);
        return o;
    }
}
