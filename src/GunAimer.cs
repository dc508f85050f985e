using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guns' aim marks on screen ("GunAimer"), one child each.
/// </summary>
public class GunAimer : MonoBehaviour
{
    public List<GameObject> gunAimers = new List<GameObject>();
}
