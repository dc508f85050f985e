/// <summary>
/// The targeting system's mark on a lockable ship: whether smoke or land hides the ship from aim.
/// </summary>
public class TargetMarker
{
    public Wars_ShipLocalValue ship;
    public bool IsBlockSmoke;
    public bool IsBlockByMountin;

    /// <summary>The ship's HP bar (its child "HPBAR"); null when the ship has none.</summary>
    public UnityEngine.Transform HPBAR
    {
        get { return ship.transform.Find("HPBAR"); }
    }

    /// <summary>A click on the HP bar no longer does anything.</summary>
    public void UnRegisterClickEvent()
    {
        UGUIListener listener = HPBAR.GetComponent<UGUIListener>();
        if (listener != null)
        {
            listener.onClick = null;
        }
    }
}
