/// <summary>
/// Stands for the squad of src/NFL_PlaneSquad.cs until the carrier part joins that file (which then
/// deletes this one): only what the battle camera reads of a squad.
/// </summary>
public class NFL_PlaneSquad : NFL_PlaneMovement
{
    public NFL_PlaneData PlaneData;
}
