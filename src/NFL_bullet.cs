using UnityEngine;

/// <summary>
/// A bomb or torpedo a plane released. It falls from the release point with the speed the plane gave
/// it; a bomb ends where it meets the sea, a torpedo (bullet type 2) then runs along the surface at
/// its speed until it has covered its range; while it runs, a torpedo of the other team is under the
/// player's surface watch. What it hits the server tells.
/// </summary>
public class NFL_bullet : Wars_BulletsControl
{
    public const int TorpedoBulletType = 2;

    public int team;
    public int seatID;
    public int sqID;
    public int hitID;
    public int countIndex;
    public int bulletType;

    private Vector3 m_Velocity;
    private Vector3 m_RunDirection;
    private float m_Range;
    private float m_Speed;
    private float m_Travelled;
    private bool m_Flying;
    private bool m_Running;

    public bool IsFlying { get { return m_Flying; } }

    public void StartShootingWithInitSpeed(int team, int seatID, int sqID, int hitID, int countIndex, int bulletType, Vector3 worldStartPos, Vector3 startDir, float range, float safeRange, float speed, Vector3 initVelocity)
    {
        this.team = team;
        this.seatID = seatID;
        this.sqID = sqID;
        this.hitID = hitID;
        this.countIndex = countIndex;
        this.bulletType = bulletType;
        transform.SetParent(null);
        transform.position = worldStartPos;
        m_Velocity = initVelocity;
        m_RunDirection = new Vector3(startDir.x, 0f, startDir.z).normalized;
        m_Range = range;
        m_Speed = speed;
        m_Travelled = 0f;
        m_Flying = true;
        m_Running = false;
        gameObject.SetActive(true);
        NFL_BehaviourUpdateManager.RegisterBulletUpdate(this);
    }

    public override void BehaviourUpdate()
    {
        if (!m_Flying)
        {
            return;
        }
        if (m_Running)
        {
            transform.position += m_RunDirection * m_Speed * Time.deltaTime;
            m_Travelled += m_Speed * Time.deltaTime;
            if (m_Travelled >= m_Range)
            {
                Stop();
            }
            return;
        }
        m_Velocity += Physics.gravity * Time.deltaTime;
        Vector3 pos = transform.position + m_Velocity * Time.deltaTime;
        if (pos.y <= OceanControlSystem.waveHeight)
        {
            pos.y = OceanControlSystem.waveHeight;
            if (bulletType == TorpedoBulletType)
            {
                m_Running = true;
                if (WaterSurfObserveColider._ins != null && team != NFLSceneManager.player.playerTeam)
                {
                    WaterSurfObserveColider._ins.AddTorpedo(this);
                }
            }
            else
            {
                transform.position = pos;
                Stop();
                return;
            }
        }
        transform.position = pos;
    }

    private void Stop()
    {
        if (WaterSurfObserveColider._ins != null)
        {
            WaterSurfObserveColider._ins.RemoveTorpedo(this);
        }
        m_Flying = false;
        gameObject.SetActive(false);
    }
}
