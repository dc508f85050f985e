using System;
using UnityEngine;

/// <summary>
/// The parts of a plane's model that NFL_PlaneAnimation drives: propeller, fuel tank, machine gun,
/// the weapons of each loadout, the parts moved per deck stage, and the crash effects.
/// </summary>
public class NFL_PlaneSetup : MonoBehaviour
{
    /// <summary>A moving part with its two poses (local position and rotation).</summary>
    [Serializable]
    public class AnimatedPartData
    {
        public GameObject AnimatedPart;
        public bool MovePart;
        public bool RotatePart;
        public Vector3 StartPostion;
        public Vector3 EndPostion;
        public Vector3 StartRot;
        public Vector3 EndRot;
    }

    /// <summary>How a stage poses each part (entry i for part i): jump to its end, and which end.</summary>
    [Serializable]
    public class StageAnimateData
    {
        public bool FixedPos;
        public bool InverseAnimation;
    }

    [Serializable]
    public class StageData
    {
        public StageAnimateData[] AnimateData;
    }

    /// <summary>One loadout: the weapon's meshes on the plane, and the payload objects (each with an
    /// NFL_bullet) with where they hang and where they are released from.</summary>
    [Serializable]
    public class WeaponData
    {
        public int WeaponID;
        public GameObject[] Weapon;
        public Transform[] parent;
        public Vector3[] pos;
        public Vector3[] angle;
        public GameObject[] WeaponObject;
        public Transform[] obj_parent;
        public Vector3[] obj_parentPos;
        public Vector3[] obj_parentAngle;
        public Vector3[] obj_rootPos;
        public Vector3[] obj_rootRot;
    }

    public Transform PropellorModel;
    public Transform PropellorBlur;
    public Transform PropellorTrans;
    public float PropellorAccel;
    public float PropellorMaxSpeed;
    public float PropellorBlurSpeed;
    public GameObject FuelTankObj;
    public Transform FuekTankParent;
    public Vector3 FuekTankPos;
    public Vector3 FuekTankAngle;
    public GameObject MachineGun;
    public Transform mgParent;
    public Vector3 mgPos;
    public Vector3 mgAngle;
    public WeaponData[] Weapons;
    /// <summary>One entry per NFL_PlaneAnimation.PlaneStage.</summary>
    public StageData[] PlaneStages;
    public AnimatedPartData[] AnimatedParts;
    public float FlyingStageSpeed;
    public ParticleSystem HitWater;
    public ParticleSystem Explosion;
    public ParticleSystem OnFire;
    public Vector3 firePos;

    /// <summary>
    /// Puts the crash effects of an earlier flight away, so a plane taken out again starts clean.
    /// </summary>
    public void Initialize()
    {
        foreach (ParticleSystem effect in new[] { HitWater, Explosion, OnFire })
        {
            if (effect != null)
            {
                effect.Stop();
                effect.transform.SetParent(null);
                effect.gameObject.SetActive(false);
            }
        }
    }
}
