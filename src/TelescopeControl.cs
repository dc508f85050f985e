using UnityEngine;

/// <summary>
/// The scope button: a click puts the battle camera into the scope view or takes it out.
/// </summary>
public class TelescopeControl : MonoBehaviour
{
    private void Awake()
    {
        UGUIListener.Get(gameObject).onClick = OnClickTelescope;
    }

    private void OnClickTelescope(GameObject go)
    {
        BattleCamera.ChangingCameraZoom(!BattleCamera._ins.IsCamtoNear);
    }

    /// <summary>Leaves the scope view (e.g. when the map opens).</summary>
    public static void SetTelescopeZoom2()
    {
        if (BattleCamera._ins != null && BattleCamera._ins.IsCamtoNear)
        {
            BattleCamera.ChangingCameraZoom(false);
        }
    }
}
