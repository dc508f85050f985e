using System;
using UnityEngine;

/// <summary>
/// A carrier's deck as NFL_HangerAnimation runs it: its lifts and catapults, per hangar the paths a
/// plane takes out of the hangar, to its waiting slot and to its launch, per runway the landing path,
/// and the deck parts that move between the idle and working stages. Positions are local to the ship.
/// </summary>
public class NFL_HangerSetup : MonoBehaviour
{
    /// <summary>One node of a path: where the plane goes, and how (see NFL_HangerAnimation).</summary>
    [Serializable]
    public class NFL_HangerPathData
    {
        public Vector3 TargetPostion;
        public Vector3 TargetRot;
        public bool isUseTransmissionObj;
        public int TransmissionObjID = -1;
        public bool InverseAnimation;
        public bool MoveAhead = true;
        public bool SkipAhead;
        public bool SkipRotate;
        public bool EndPoint;
        public int StartPointID;
    }

    /// <summary>A lift or catapult and its two poses.</summary>
    [Serializable]
    public class TransmissionData
    {
        public GameObject TransmissionObj;
        public Vector3 StartPostion;
        public Vector3 EndPostion;
        public Vector3 StartRot;
        public Vector3 EndRot;
        public bool MoveTransmiss;
        public bool RotateTransmiss;
    }

    [Serializable]
    public class HangerPathSet
    {
        public NFL_HangerPathData[] GetPlanesPathData;
        public NFL_HangerPathData[] HangarTakeoffPrepare;
        public NFL_HangerPathData[] WaitingPos;
        public NFL_HangerPathData[] TakeOffPos;
        public bool WaitingOneByOne;
        public bool TakeoffOneByOne;
        public bool InverseTakeoffOrder;
        /// <summary>Seconds between two planes' launches.</summary>
        public float TakeoffDelay;
        /// <summary>Launch speed in the table's units (world units · 11).</summary>
        public float TakeoffSpeed;
    }

    [Serializable]
    public class LandingRunwayData
    {
        /// <summary>Approach point, touchdown, stop, then the taxi back to the hangar.</summary>
        public NFL_HangerPathData[] TouchDownPath;
        public float LandingDistance;
        public float LandingDelay;
        public float LandingSpeed;
        public float TouchDownSpeed;
        public float StopSpeed;
    }

    public TransmissionData[] TransmissionObjs;
    public HangerPathSet[] HangerData;
    public LandingRunwayData[] LandingRunway;
    public Transform[] RemoveObjects;
    public NFL_PlaneSetup.AnimatedPartData[] AnimatedParts;
    /// <summary>One entry per NFL_HangerAnimation.CarrierStage.</summary>
    public NFL_PlaneSetup.StageData[] CarrierStages;
    public float PlaneRotateSpeed;
    public float PlaneTranslateSpeed;
    public float MinLandingDistance;
}
