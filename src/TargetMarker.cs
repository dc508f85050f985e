/// <summary>
/// The targeting system's mark on a lockable ship: whether smoke or land hides the ship from aim.
/// </summary>
public class TargetMarker
{
    public Wars_ShipLocalValue ship;
    public bool IsBlockSmoke;
    public bool IsBlockByMountin;
}
