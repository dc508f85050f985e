/*
 * A per-frame check for the water-surface observe skill. While the player is afloat,
 * WaterSurfSkill is set and IsOne is false, it scans the torpedoes added through AddTorpedo and
 * RemoveTorpedo. The first torpedo within the skill's range is sorted by bearing against the
 * ship's heading into Dir. A use-skill request is then sent, and IsOne is set, which halts further
 * scans.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterSurfObserveColider : MonoBehaviour {
    /// <summary>
    /// 鱼雷方向
    /// </summary>
    public enum Direction
    {
        Forward=0,
        Left=1,
        Right=2,
        Back=3
    }
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static WaterSurfObserveColider _ins;//实例
    /// <summary>
    /// 水面观测技能
    /// </summary>
    public SkillTrigger WaterSurfSkill;
     /// <summary>
     /// torpedoList is the tracked set. Each frame the loop runs over m_torpedoList, a copy of it,
     /// rather than the set itself.
     /// </summary>
     List<Wars_BulletsControl> torpedoList = new List<Wars_BulletsControl>();
    List<Wars_BulletsControl> m_torpedoList = new List<Wars_BulletsControl>();
    /// <summary>
    /// 方向
    /// </summary>
    public Direction Dir;
    /// <summary>
    /// 点乘结果
    /// </summary>
    float Dot;
    /// <summary>
    /// 叉乘向量
    /// </summary>
    Vector3 Cross = Vector3.zero;
    Vector3 PlayerDir = Vector3.zero;
    /// <summary>
    /// Public, and set to true only after a request is sent here. While true, Update refreshes
    /// PlayerDir and then stops.
    /// </summary>
    public bool IsOne;
    void Awake()
    {
        _ins = this;

    }

	// Update is called once per frame
	void Update () {

        if (NFLSceneManager.player == null || NFLSceneManager.player.sunk || WaterSurfSkill == null)
            return;
        // The ship's facing is read each frame, so the direction checks follow its turns.
        PlayerDir = NFLSceneManager.player.transform.forward.normalized; ;//转过来
        if (IsOne)
            return;
        //判断正前方是否有鱼雷
        m_torpedoList.Clear();
        m_torpedoList.AddRange(torpedoList);
        if (m_torpedoList != null && m_torpedoList.Count>0)
        {
            for (int i = 0; i < m_torpedoList.Count; i++)
            {
                // Range test: world distance divided by DistanceRate against the skill's Value.
                // For example, a distance of 300 with a rate of 100 gives 3, which passes when
                // Value is at least 3.
                if (Vector3.Distance(NFLSceneManager.player.transform.position, m_torpedoList[i].transform.position) / Wars_Values.DistanceRate <= WaterSurfSkill.SkillInfo.Value)
                {
                    // Dot is the cosine of the angle between heading and torpedo. 0.9 or more,
                    // within about 25.8 degrees ahead, is Forward. Between -0.9 and 0.9 is a side,
                    // and below -0.9 is Back. A value of exactly 0.9 is Forward because that test
                    // comes first.
                    Dot = Vector3.Dot(PlayerDir, (m_torpedoList[i].transform.position - NFLSceneManager.player.transform.position).normalized);
                    Cross = Vector3.Cross((m_torpedoList[i].transform.position - NFLSceneManager.player.transform.position).normalized, PlayerDir);
                    if (Dot >= 0.9f && Dot <= 1)
                    {
                        Dir = Direction.Forward;
                        MsgClass.Req_UseSkill req = new MsgClass.Req_UseSkill();
                        req.seatID = NFLSceneManager.player.seatID;
                        req.skillID = WaterSurfSkill.SkillInfo.ID;
                        NetManager.Send(req, CToSEventCode.CL_UseSkill, null);
                        // The break plus IsOne means at most one request is sent per detection.
                        IsOne = true;
                        break;
                    }
                    else if (Dot >= -0.9f && Dot <= 0.9f)
                    {
                        // With heading (0,0,1) and a torpedo at (-1,0,0), Cross(toTorpedo,
                        // heading).y is 1, so a positive y means Left.
                        if (Cross.y > 0)
                            Dir = Direction.Left;
                        else
                            Dir = Direction.Right;
                        MsgClass.Req_UseSkill req = new MsgClass.Req_UseSkill();
                        req.seatID = NFLSceneManager.player.seatID;
                        req.skillID = WaterSurfSkill.SkillInfo.ID;
                        NetManager.Send(req, CToSEventCode.CL_UseSkill, null);
                        IsOne = true;

                        break;
                    }
                    else
                    {
                        Dir = Direction.Back;
                        MsgClass.Req_UseSkill req = new MsgClass.Req_UseSkill();
                        req.seatID = NFLSceneManager.player.seatID;
                        req.skillID = WaterSurfSkill.SkillInfo.ID;
                        NetManager.Send(req, CToSEventCode.CL_UseSkill, null);
                        IsOne = true;
                        break;
                    }
                }
            }
        }
    }

    public void AddTorpedo(Wars_BulletsControl Torpedo)
    {
        if (!torpedoList.Contains(Torpedo))
            torpedoList.Add(Torpedo);
    }

    public void RemoveTorpedo(Wars_BulletsControl Torpedo)
    {
        if(torpedoList.Contains(Torpedo))
            torpedoList.Remove(Torpedo);
    }

    /// <summary>
    /// 判断鱼雷是否能追踪到我
    /// </summary>
    /// <param name="Crossy"></param>
    /// <param name="Vec"></param>
    bool CheckTorpedoIsCanHitShip(float Crossy, Vector3 Vec)
    {
        // Vec is replaced by the cross of its direction with the heading. A request is sent, and
        // true returned, only when its y sign is opposite to Crossy's. A Crossy of 0 counts as
        // non-negative.
        Vec = Vector3.Cross(Vec.normalized, PlayerDir);

        if (Crossy >= 0)
        {
            if (Vec.y < 0)
            {
                MsgClass.Req_UseSkill req = new MsgClass.Req_UseSkill();
                req.seatID = NFLSceneManager.player.seatID;
                req.skillID = WaterSurfSkill.SkillInfo.ID;
                NetManager.Send(req, CToSEventCode.CL_UseSkill, null);
                return true;
            }
        }
        else
        {
            if (Vec.y > 0)
            {
                MsgClass.Req_UseSkill req = new MsgClass.Req_UseSkill();
                req.seatID = NFLSceneManager.player.seatID;
                req.skillID = WaterSurfSkill.SkillInfo.ID;
                NetManager.Send(req, CToSEventCode.CL_UseSkill, null);
                return true;
            }
        }
        return false;
    }

    void OnDestroy()
    {
        torpedoList.Clear();
        m_torpedoList.Clear();
    }
}
