using UnityEngine;

/// <summary>
/// Base of the flying planes and squads: the working flight state each of them steers with, and the
/// distance and bearing helpers their manoeuvres share.
/// </summary>
public class NFL_PlaneMovement : MonoBehaviour
{
    /// <summary>Working world position, copied from the transform before moving and written back after.</summary>
    public Vector3 m_Pos;
    public float m_Speed;
    public float m_TargetSpeed;
    /// <summary>The speed's horizontal part (m_Speed · cos pitch).</summary>
    protected float m_HorizonSpeed;
    /// <summary>Measured yaw rate, degrees per second.</summary>
    protected float m_TrueAngular;
    /// <summary>Working euler angles: x pitch, y yaw, z bank, pitch and bank in -180..180.</summary>
    protected Vector3 m_Angle;
    /// <summary>Forward direction with y zeroed.</summary>
    protected Vector3 m_Dir;
    /// <summary>Position before this frame's climb, for the pitch.</summary>
    protected Vector3 m_lastPos;
    protected float m_RotSpeed;
    protected float m_TargetRotSpeed;
    protected float m_TargetAngle;
    protected float m_TargetHeight;
    /// <summary>Pitch and bank the plane eases toward.</summary>
    protected float m_SmoothX;
    protected float m_SmoothZ;
    protected float m_lastRotSign;
    protected float angleDiff;
    /// <summary>Bearing to the target, degrees.</summary>
    protected float m_preAngle;

    /// <summary>
    /// The yaw in degrees that looks from from to to on the sea plane: Atan2(dx, dz), so +z is 0 and
    /// +x is 90.
    /// </summary>
    protected float GetTargetDirection(Vector3 from, Vector3 to)
    {
        return Mathf.Atan2(to.x - from.x, to.z - from.z) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// True when a and b lie at least r · x apart on the sea plane (outside the ring).
    /// </summary>
    protected bool CompareDistanceWithXR(Vector3 a, Vector3 b, float r, float x)
    {
        float dx = b.x - a.x;
        float dz = b.z - a.z;
        return dx * dx + dz * dz >= (r * x) * (r * x);
    }

    /// <summary>
    /// The distance from a to b as a share of r · x; 1 at the ring, callers clamp it to 0..1.
    /// </summary>
    public static float DistanceRate(Vector3 a, Vector3 b, float r, float x)
    {
        return Vector3.Distance(a, b) / (r * x);
    }
}
