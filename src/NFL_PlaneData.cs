/// <summary>
/// A plane type's data: how near and far the camera orbits a squad of it.
/// </summary>
public class NFL_PlaneData
{
    public float MinCamDis;
    public float MaxCamDis;
}
