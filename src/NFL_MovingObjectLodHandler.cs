/*
 * Switches LOD meshes of a moving object by detaching the renderers of hidden levels and parking
 * them far below the scene, then reattaching the active level's renderers with their recorded
 * local transform. InitializeLodHandler reads an LODGroup, records each renderer's parent and
 * local transform, picks one renderer per level as a visibility detector, parks every level that
 * has one and registers with NFL_BehaviourUpdateManager. On each OnPreCull from the manager,
 * RenderBehaviourUpdate picks the lowest-index visible level and swaps only when it differs from
 * the last one.
 */
using System;
using UnityEngine;

public class NFL_MovingObjectLodHandler : MonoBehaviour
{
    /// <summary>
    /// Returns without registering on a null group or one with no levels, leaving _init false so
    /// RenderBehaviourUpdate does nothing.
    /// </summary>
    public void InitializeLodHandler(LODGroup lod)
    {
        if (lod == null)
        {
            return;
        }
        if (lod.lodCount <= 0)
        {
            return;
        }
        this.m_targetLOD = lod;
        this.m_lods = this.m_targetLOD.GetLODs();
        this.m_lodGroup = new NFL_MovingObjectLodHandler.HandlerLodGroups[this.m_lods.Length];
        for (int i = 0; i < this.m_lodGroup.Length; i++)
        {
            // The structs are written through array indexing so the changes land in the array;
            // copying an element to a local first would lose them.
            this.m_lodGroup[i].LodObjects = new NFL_MovingObjectLodHandler.LodObject[this.m_lods[i].renderers.Length];
            for (int j = 0; j < this.m_lodGroup[i].LodObjects.Length; j++)
            {
                if (this.m_lods[i].renderers[j] != null)
                {
                    this.m_lodGroup[i].LodObjects[j].isLOD = true;
                    this.m_lodGroup[i].LodObjects[j].obj = this.m_lods[i].renderers[j].gameObject.transform;
                    this.m_lodGroup[i].LodObjects[j].LocalPos = this.m_lods[i].renderers[j].gameObject.transform.localPosition;
                    this.m_lodGroup[i].LodObjects[j].LocalRot = this.m_lods[i].renderers[j].gameObject.transform.localEulerAngles;
                    this.m_lodGroup[i].LodObjects[j].LocalScale = this.m_lods[i].renderers[j].gameObject.transform.localScale;
                    this.m_lodGroup[i].LodObjects[j].objParent = this.m_lods[i].renderers[j].gameObject.transform.parent;
                    // The detector is the first renderer of the level that is a direct child of
                    // this object at local position zero; it is excluded from moving so its
                    // isVisible keeps reporting whether the LODGroup shows that level.
                    if (this.m_lodGroup[i].LodLevelDetector == null && this.m_lodGroup[i].LodObjects[j].objParent == base.transform && this.m_lodGroup[i].LodObjects[j].obj.localPosition == Vector3.zero)
                    {
                        this.m_lodGroup[i].LodLevelDetector = this.m_lods[i].renderers[j];
                        this.m_lodGroup[i].LodObjects[j].isLOD = false;
                    }
                }
                else
                {
                    this.m_lodGroup[i].LodObjects[j].isLOD = false;
                }
            }
            if (this.m_lodGroup[i].LodLevelDetector == null)
            {
                Debug.LogWarning("This LOD has no LodLevelDetector. Name : " + base.gameObject.name);
            }
            else
            {
                // Levels without a detector are never parked here and can never become the current
                // level, so their renderers stay where they are.
                this.SetLodObjectInvisiblePosition(i);
            }
        }
        this._init = true;
        NFL_BehaviourUpdateManager.RegisterLODUpdate(this);
    }

    public void RenderBehaviourUpdate()
    {
        if (!this._init)
        {
            return;
        }
        // Scans levels from 0 upward and takes the first whose detector is visible, with -1
        // meaning none is. Example: last level 0, now level 1 visible, so level 1's renderers are
        // restored and level 0's are parked.
        this.m_currentLOD = -1;
        for (int i = 0; i < this.m_lodGroup.Length; i++)
        {
            if (this.m_lodGroup[i].LodLevelDetector != null && this.m_lodGroup[i].LodLevelDetector.isVisible)
            {
                this.m_currentLOD = i;
                break;
            }
        }
        if (this.m_currentLOD != this.m_lastLOD)
        {
            this.SetLodObjectVisiblePosition(this.m_currentLOD);
            this.SetLodObjectInvisiblePosition(this.m_lastLOD);
            this.m_lastLOD = this.m_currentLOD;
        }
    }

    public void SetLodObjectInvisiblePosition(int index)
    {
        if (index < 0)
        {
            return;
        }
        for (int i = 0; i < this.m_lodGroup[index].LodObjects.Length; i++)
        {
            if (this.m_lodGroup[index].LodObjects[i].isLOD)
            {
                try
                {
                    // Rotation is saved again before detaching, but position and scale are later
                    // restored from the values recorded at initialization.
                    this.m_lodGroup[index].LodObjects[i].LocalRot = this.m_lodGroup[index].LodObjects[i].obj.localEulerAngles;
                    this.m_lodGroup[index].LodObjects[i].obj.parent = null;
                    // Detached from any parent and moved to world position (0, -10000, 0).
                    this.m_lodGroup[index].LodObjects[i].obj.position = new Vector3(0f, -10000f, 0f);
                }
                catch
                {
                    // If touching the transform throws, the entry is marked non-LOD and skipped by
                    // all later switches.
                    this.m_lodGroup[index].LodObjects[i].isLOD = false;
                }
            }
        }
    }

    public void SetLodObjectVisiblePosition(int index)
    {
        if (index < 0)
        {
            return;
        }
        for (int i = 0; i < this.m_lodGroup[index].LodObjects.Length; i++)
        {
            if (this.m_lodGroup[index].LodObjects[i].isLOD)
            {
                try
                {
                    // Reattach first so the stored local values are applied relative to the
                    // original parent.
                    this.m_lodGroup[index].LodObjects[i].obj.parent = this.m_lodGroup[index].LodObjects[i].objParent;
                    this.m_lodGroup[index].LodObjects[i].obj.localPosition = this.m_lodGroup[index].LodObjects[i].LocalPos;
                    this.m_lodGroup[index].LodObjects[i].obj.localEulerAngles = this.m_lodGroup[index].LodObjects[i].LocalRot;
                    this.m_lodGroup[index].LodObjects[i].obj.localScale = this.m_lodGroup[index].LodObjects[i].LocalScale;
                }
                catch
                {
                    this.m_lodGroup[index].LodObjects[i].isLOD = false;
                }
            }
        }
    }

    public LODGroup m_targetLOD;

    public LOD[] m_lods;

    public NFL_MovingObjectLodHandler.HandlerLodGroups[] m_lodGroup;

    /// <summary>
    /// -1 means no level's detector is visible; m_lastLOD also starts at -1, so the first visible
    /// level is restored on the first update.
    /// </summary>
    public int m_currentLOD = -1;

    public int m_lastLOD = -1;

    private bool _init;

    [Serializable]
    public struct HandlerLodGroups
    {
        public NFL_MovingObjectLodHandler.LodObject[] LodObjects;

        public Renderer LodLevelDetector;
    }

    [Serializable]
    public struct LodObject
    {
        public bool isLOD;

        public Transform obj;

        public Vector3 LocalPos;

        public Vector3 LocalRot;

        public Vector3 LocalScale;

        public Transform objParent;
    }
}
