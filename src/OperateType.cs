/// <summary>
/// The steering schemes under the name the camera uses: the same values as ShipOperateType.
/// </summary>
public static class OperateType
{
    /// <summary>The wheel scheme: the one whose heading compass the scope repeats.</summary>
    public const ShipOperateType Gunners = ShipOperateType.Rudder;
}
