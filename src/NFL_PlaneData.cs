/// <summary>
/// A plane type's data, a row of the plane table (WarsPlane): flight, sight and attack values in the
/// table's units, its squad size and HP, and the weapons it can carry (WeaponUsed, with the number
/// each plane carries in WeaponPerCount). name is its model's name.
/// </summary>
public class NFL_PlaneData
{
    public float MinCamDis;
    public float MaxCamDis;
    public int PlaneID;
    public string name;
    public float MaxSpeed;
    public float ReduceSpeed;
    public float Acceleration;
    public float ReduceAcc;
    public float MaxAngular;
    public float ReduceAngularSpeed;
    public float AngularAcceleration;
    public float ReduceAngularAcc;
    public float AngularResist;
    public float FlyingHeight;
    public float ClimbRate;
    public float DiveRate;
    public float CirclingRadius;
    public float PlaneAttackRange;
    public float PlaneAttackAngle;
    public float PlaneAttackHeight;
    public float AerialConceal;
    public float AbsoluteAerialSight;
    public float AbsoluteSight;
    public float AerialSightRange;
    public float SightRange;
    public float AlertRange;
    public int PlaneMaxHP;
    public int MaxPlaneCountOfSquad;
    public float WingWidth;
    public bool FloatPlane;
    public float FlightTime;
    public int[] WeaponUsed;
    public int[] WeaponPerCount;
}
