/// <summary>
/// The steering scheme of the battle screen: speed bar, rocking bar or the ship's wheel
/// (MapOpenBtnCtrl's ShipOperateType0/1/2).
/// </summary>
public enum ShipOperateType
{
    SpeedBar,
    RockingBar,
    Rudder,
}
