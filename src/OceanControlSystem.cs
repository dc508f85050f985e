using UnityEngine;

/// <summary>
/// The battle's sea: the height of the wave plane and the waves' amplitude, which the camera keeps
/// clear of.
/// </summary>
public class OceanControlSystem : MonoBehaviour
{
    public static float waveHeight;
    public static float waveAmplitude;

    public float m_WaveHeight;
    public float m_WaveAmplitude = 1f;

    private void Awake()
    {
        waveHeight = m_WaveHeight;
        waveAmplitude = m_WaveAmplitude;
    }
}
