/// <summary>
/// A plane weapon's data, a row of the plane weapon table (WarsPlaneWeapon): range and speed of the
/// shot, how it is dropped (height, range, speed, spread), what carrying it costs the plane, and its
/// type (WeaponType 1 bomb, 2 torpedo).
/// </summary>
public class NFL_PlaneWeapon
{
    public int PlaneWeaponID;
    public int WeaponType;
    public int BulletType;
    public float Range;
    public float SafeRange;
    public float Speed;
    public float DropSpeed;
    public float DropHeight;
    public float DropRange;
    public float FlyingHeight;
    public float SpreadF;
    public float SpreadH;
    public float WeaponReduceSpeed;
    public float WeaponReduceAcc;
    public float WeaponReduceAngularSpeed;
    public float WeaponReduceAngularAcc;
}
