/// <summary>
/// Which pool a recycled sound object goes back to.
/// </summary>
public enum SoundType
{
    other,
    Bullet,
    Gun,
}
