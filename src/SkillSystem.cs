/*
 * A lazily created singleton that owns one SkillTrigger object per seat id and skill id. Config
 * type numbers are mapped to SkillTrigger subclasses through RegisterSkillType. RegisterSkill
 * reads a skill's WarsSkill config, builds the mapped class by reflection, sets its Setid, calls
 * CreateSkill and stores it. GetSkill returns the stored trigger or registers it on demand, so the
 * type map must already hold the skill's type, or the result is null and an error is logged. The
 * Guid, Play, StopSkill, StopCD, Pause and RePlay overloads forward to a given trigger or to a
 * stored one. Disabling the component clears every trigger and empties both maps.
 */
using UnityEngine;
using NFLCfg;
using System.Collections.Generic;
using System;

public class SkillSystem : MonoBehaviour {
    private static SkillSystem _ins;
    /// <summary>
    /// 单例
    /// </summary>
    public static SkillSystem Ins
    {
        get {
            // Unity's null check is also true for a destroyed component, so a destroyed instance
            // is replaced by a new GameObject named "SkillSystem_single".
            if (_ins == null)
            {
                GameObject g = new GameObject();
                _ins = g.AddComponent<SkillSystem>();
                g.name = typeof(SkillSystem).Name + "_single";
            }
            return _ins;
        }
    }
    //创建的技能信息
    private Dictionary<int, Dictionary<int, SkillTrigger>> SkillList = new Dictionary<int, Dictionary<int, SkillTrigger>>();
    //技能类型反射
    private Dictionary<int, Type> IDForSkillType = new Dictionary<int, Type>();
	
    /// <summary>
    /// 注册单个技能
    /// </summary>
    /// <param name="SkillID">技能ID</param>
    public void RegisterSkill(int setid, int SkillID)
    {
        //根据id可以获取该单位数据
        WarsSkillCfg SkillCfg = Singleton<CfgMgr>.Instance.GetFromUniqueDic<WarsSkillCfg>(CfgType.WarsSkill, SkillID);
        // An unknown skill id logs an error and stores nothing, so GetSkill returns null for it.
        if (SkillCfg == null)
        {
            Debug.LogError(string.Format(" this Skill  SkillID is {0} Is  Not  In WarsSkillCfg", SkillID));
            return;
        }
        if (IDForSkillType.ContainsKey(SkillCfg.Type))
        {
            // The first skill for a seat creates that seat's inner dictionary. The seat is added
            // only if the created object is a SkillTrigger.
            if (!SkillList.ContainsKey(setid))
            {
                Dictionary<int, SkillTrigger> dic = new Dictionary<int, SkillTrigger>();
                Type type = IDForSkillType[SkillCfg.Type];
                object ob = Activator.CreateInstance(type);
                // An object of a type not derived from SkillTrigger is dropped without a log.
                if (ob is SkillTrigger)
                {
                    SkillTrigger Skill = (SkillTrigger)ob;
                    Skill.Setid = setid;
                    Skill.CreateSkill(SkillCfg);
                    dic.Add(SkillID, Skill);
                    SkillList.Add(setid, dic);
                }
            }
            else if (!SkillList[setid].ContainsKey(SkillID))
            {
                Type type = IDForSkillType[SkillCfg.Type];
                object ob = Activator.CreateInstance(type);
                if (ob is SkillTrigger)
                {
                    SkillTrigger Skill = (SkillTrigger)ob;
                    Skill.Setid = setid;
                    Skill.CreateSkill(SkillCfg);
                    SkillList[setid].Add(SkillID, Skill);
                }
            }
        }
        else
        {
            Debug.LogError("Please Input SkillIDForType  for " + SkillCfg.Type);
        }
    }



    public void RegisterSkillType(int TypeID, Type SkillType)
    {
        // A duplicate type id logs an error and keeps the first mapping.
        if (!IDForSkillType.ContainsKey(TypeID))
        {
            IDForSkillType.Add(TypeID, SkillType);
        }
        else
        {
            Debug.LogError("IDForSkillType   has Contain SkillID" + TypeID + IDForSkillType[TypeID]);
        }
    }

    /// <summary>
    /// Built-in mapping for type ids 1 to 6 and 13 to 15. Ids already present are skipped without a
    /// log, so a mapping added earlier through the two-argument overload wins, and repeated calls
    /// add nothing.
    /// </summary>
    public void RegisterSkillType()
    {
        if (!IDForSkillType.ContainsKey(1))
        {
            IDForSkillType.Add(1, typeof(VeiwPercepSkill));
        }
        if (!IDForSkillType.ContainsKey(2))
        {
            IDForSkillType.Add(2, typeof(TorpedoFilled));
        }
        if (!IDForSkillType.ContainsKey(3))
        {
            IDForSkillType.Add(3, typeof(Distancedetection));
        }
        if (!IDForSkillType.ContainsKey(4))
        {
            IDForSkillType.Add(4, typeof(RapidMercedes));
        }
        if (!IDForSkillType.ContainsKey(5))
        {
            IDForSkillType.Add(5, typeof(Pullsmoke));
        }
        if (!IDForSkillType.ContainsKey(6))
        {
            IDForSkillType.Add(6, typeof(SpeedMaintain));
        }
        if (!IDForSkillType.ContainsKey(13))
        {
            IDForSkillType.Add(13, typeof(Accelerated_filling));
        }
        if (!IDForSkillType.ContainsKey(14))
        {
            IDForSkillType.Add(14, typeof(Precision_shot));
        }

        if (!IDForSkillType.ContainsKey(15))
        {
            IDForSkillType.Add(15, typeof(WaterSurface_Observe));
        }
    }

    /// <summary>
    /// 获取某类技能
    /// </summary>
    /// <param name="SkillID"></param>
    /// <returns></returns>
    public SkillTrigger GetSkill(int setid, int SkillID)
    {
        if (SkillList.ContainsKey(setid))
        {
            if (SkillList[setid].ContainsKey(SkillID))
            {
                // Setid is written again on every fetch from the cache.
                SkillList[setid][SkillID].Setid = setid;
                return SkillList[setid][SkillID];
            }
            else
            {
                // On a cache miss, the skill is registered and the lookup checked again; the
                // result is null if registration stored nothing.
                RegisterSkill(setid, SkillID);
                if (SkillList[setid].ContainsKey(SkillID))
                    return SkillList[setid][SkillID];
                else
                    return null;
            }
        }
        else
        {
            // The seat check is repeated because registration can fail before the seat's
            // dictionary is created.
            RegisterSkill(setid, SkillID);
            if (SkillList.ContainsKey(setid))
            {
                if (SkillList[setid].ContainsKey(SkillID))
                    return SkillList[setid][SkillID];
                else
                    return null;
            }
            else return null;
        }

    }
    /// <summary>
    /// uid守护（准备状态）
    /// </summary>
    /// <param name="Skill"></param>
    public void Guid(SkillTrigger Skill)
    {
        // The trigger overloads call the trigger directly and do not check for null.
        Skill.Guid();
    }

    /// <summary>
    /// The id overloads do nothing for an unknown seat or skill and, unlike GetSkill, never
    /// register one.
    /// </summary>
    public void Guid(int setid, int SkillID)
    {
        if (SkillList.ContainsKey(setid))
        {
            if (SkillList[setid].ContainsKey(SkillID))
            {
                SkillList[setid][SkillID].Guid();
            }
        }
    }
    /// <summary>
    /// 释放技能（播放状态）
    /// </summary>
    /// <param name="Skill"></param>
    public void Play(SkillTrigger Skill)
    {
        Skill.Play();
    }

    public void Play(int setid, int SkillID)
    {
        if (SkillList.ContainsKey(setid))
        {
            if (SkillList[setid].ContainsKey(SkillID))
            {
                SkillList[setid][SkillID].Play();
            }
        }
    }

    /// <summary>
    /// 停止技能（停止状态）
    /// </summary>
    /// <param name="Skill"></param>
    public void StopSkill(SkillTrigger Skill)
    {
        Skill.StopSkill();
    }

    public void StopSkill(int setid, int SkillID)
    {
        if (SkillList.ContainsKey(setid))
        {
            if (SkillList[setid].ContainsKey(SkillID))
            {
                SkillList[setid][SkillID].StopSkill();
            }
        }
    }
    /// <summary>
    /// 停止技能（不带CD状态）
    /// </summary>
    /// <param name="Skill"></param>
    public void StopCD(SkillTrigger Skill)
    {
        Skill.StopCD();
    }

    public void StopCD(int setid, int SkillID)
    {
        if (SkillList.ContainsKey(setid))
        {
            if (SkillList[setid].ContainsKey(SkillID))
            {
                SkillList[setid][SkillID].StopCD();
            }
        }
    }
    /// <summary>
    /// 暂停技能（CD状态）
    /// </summary>
    /// <param name="Skill"></param>
    public void Pause(SkillTrigger Skill)
    {
        Skill.Pause();
    }

    public void Pause(int setid, int SkillID)
    {
        if (SkillList.ContainsKey(setid))
        {
            if (SkillList[setid].ContainsKey(SkillID))
            {
                SkillList[setid][SkillID].Pause();
            }
        }
    }
    /// <summary>
    /// 恢复技能（恢复CD状态）
    /// </summary>
    /// <param name="Skill"></param>
    public void RePlay(SkillTrigger Skill)
    {
        Skill.RePlay();
    }

    public void RePlay(int setid, int SkillID)
    {
        if (SkillList.ContainsKey(setid))
        {
            if (SkillList[setid].ContainsKey(SkillID))
            {
                SkillList[setid][SkillID].RePlay();
            }
        }
    }
    void OnDisable()
    {
        // Each trigger gets ClearSkill before the maps are emptied. Afterwards, types must be
        // registered again before any skill can be created.
        ClearAllSkill();
        SkillList.Clear();
        IDForSkillType.Clear();
        System.GC.Collect();
    }
    //清理所有技能
    public void ClearAllSkill()
    {
        foreach (int SetId in SkillList.Keys)
        {
            foreach (int ID in SkillList[SetId].Keys)
            {
                SkillList[SetId][ID].ClearSkill();
            }
        }
    }

    //清理某段id下的技能
    public void ClearSkillBySetid(int setid)
    {
        if (SkillList.ContainsKey(setid))
        {
            foreach (int ID in SkillList[setid].Keys)
            {
                SkillList[setid][ID].ClearSkill();
            }
        }
    }
}
