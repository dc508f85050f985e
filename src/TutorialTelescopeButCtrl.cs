using UnityEngine;

/// <summary>
/// The tutorial's telescope button ("TelescopeBut").
/// </summary>
public class TutorialTelescopeButCtrl : MonoBehaviour
{
}
