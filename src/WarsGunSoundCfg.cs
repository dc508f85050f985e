namespace NFLCfg
{
    /// <summary>
    /// A gun's sound for one distance band (m_Type 1 own ship, 2 near, 3 middle, 4 far); ID is the
    /// gun id, and 10001 holds the bullet sounds.
    /// </summary>
    public class WarsGunSoundCfg
    {
        public int ID;
        public int m_Type;
        public string Path;
        public float MinDistance;
        public float MaxDistance;
    }
}
