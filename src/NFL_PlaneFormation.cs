using System;
using UnityEngine;

/// <summary>
/// The slots a squad's planes fly in, one layout per number of planes (Formations[n] for n planes):
/// the slots are children of one anchor, which each squad moves onto itself before it reads them.
/// </summary>
public class NFL_PlaneFormation : MonoBehaviour
{
    [Serializable]
    public class FormationData
    {
        /// <summary>Slot i for plane i; slot 0 is the lead's.</summary>
        public Transform[] Trans;
    }

    public FormationData[] Formations;
}
