/// <summary>
/// The asset bundles the game loads from (Wars_Values.ab_handler).
/// </summary>
public enum LoadAssetType
{
    icons,
    effects,
}
