/// <summary>
/// The battle's big map of the ships; the map button opens and closes it.
/// </summary>
public class MinimapPanel : BaseUIClass
{
    public bool GetMapOpenState()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// Steering by hand ends a route sailed from the map. No joined part sets such a route yet, so
    /// there is nothing to stop.
    /// </summary>
    public void StopAutoNavigation()
    {
    }

    /// <summary>The revive countdown's end (server unix seconds) and length, and whether the player
    /// may pick a deploy point on the map.</summary>
    public double ReBornTimeStamp;
    public double RemainTime;
    public bool isAllowDeploy;
}
