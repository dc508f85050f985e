// Replacement for the ClockStone Audio Toolkit (third-party, not served by any registry): AudioObject, one playing sound with its AudioSource; written from the game's calls.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    public string audioID;
    public AudioCategory category;
    // The requested volume times the item's volume; the category's volume is applied on top.
    public float volumeItem = 1f;

    private AudioSource m_Source;
    private bool m_Loop;
    private float m_FadeLength = -1f;
    private float m_FadeElapsed;
    private float m_FadeFrom;

    internal AudioSource Source
    {
        get
        {
            if (m_Source == null)
            {
                m_Source = GetComponent<AudioSource>();
            }
            return m_Source;
        }
    }

    public bool IsFadingOut
    {
        get { return m_FadeLength >= 0f; }
    }

    public bool IsPlaying()
    {
        return this != null && Source != null && Source.isPlaying;
    }

    internal void Begin(bool loop)
    {
        m_Loop = loop;
        ApplyVolume();
        Source.Play();
    }

    internal void ApplyVolume()
    {
        if (Source == null)
        {
            return;
        }
        float volume = volumeItem * (category != null ? category.Volume : 1f);
        if (IsFadingOut)
        {
            m_FadeFrom = volume;
            volume *= FadeFactor();
        }
        Source.volume = volume;
    }

    // Fades from the source's current volume to 0 over the given seconds, then destroys the object.
    internal void FadeOut(float length)
    {
        if (length <= 0f || Source == null)
        {
            ObjectPoolController.Destroy(gameObject);
            return;
        }
        if (IsFadingOut)
        {
            return;
        }
        m_FadeLength = length;
        m_FadeElapsed = 0f;
        m_FadeFrom = Source.volume;
    }

    private float FadeFactor()
    {
        return Mathf.Clamp01(1f - m_FadeElapsed / m_FadeLength);
    }

    private void Update()
    {
        if (Source == null)
        {
            return;
        }
        if (IsFadingOut)
        {
            m_FadeElapsed += Time.deltaTime;
            Source.volume = m_FadeFrom * FadeFactor();
            if (m_FadeElapsed >= m_FadeLength)
            {
                Source.Stop();
                ObjectPoolController.Destroy(gameObject);
            }
        }
        else if (!m_Loop && !Source.isPlaying)
        {
            ObjectPoolController.Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        AudioController.Forget(this);
    }
}
