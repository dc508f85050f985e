using System.Collections.Generic;
using UnityEngine;
using MsgClass;

/// <summary>
/// The battle's skill bar: one SkillIcon per skill of the player's ship. It hands the server's word
/// on a skill (Ans_UseSkill) to the ship's skill handler and icon, answers the skills' can-play
/// questions from the player's ship, and lays and clears the smoke screens.
/// </summary>
public class BattleSkillPanel : MonoBehaviour
{
    private readonly Dictionary<int, SkillIcon> m_Icons = new Dictionary<int, SkillIcon>();
    private readonly Dictionary<SkillTrigger, SKillGuidProcess> m_Processes = new Dictionary<SkillTrigger, SKillGuidProcess>();

    /// <summary>
    /// Makes the icons of the seat's skills (Z, X, C, V on PC, in this order) and sets up the
    /// skills that watch by themselves (IsMypush).
    /// </summary>
    public void InitSkills(int seatID, int[] skillIDs)
    {
        foreach (int skillID in skillIDs)
        {
            SkillIcon icon = SkillIcon.CreateIcon(skillID, transform);
            // The button's pointer events go to the icon's handlers.
            UGUIListener listener = UGUIListener.Get(icon.gameObject);
            listener.onDown = icon.ClickSkillDown;
            listener.onUp = icon.ClickSkillUp;
            listener.onEnter = icon.ClickSkillEnter;
            listener.onExit = icon.ClickSkillExit;
            m_Icons[skillID] = icon;
            SkillTrigger skill = SkillSystem.Ins.GetSkill(seatID, skillID);
            if (skill != null && skill.IsMypush)
            {
                skill.IsCanPlay();
            }
        }
    }

    private void OnEnable()
    {
        EventClass.AddListener(SToCEventCode.StoC_UseSkill, OnUseSkill);
        MesgerEvent.AddEvent<int, SkillTrigger>(MesgerEvent.EventEnum.TorpedoFilledIsCanPlay, OnTorpedoFilledIsCanPlay);
        MesgerEvent.AddEvent<SkillTrigger>(MesgerEvent.EventEnum.SkillSpeedIsCanPlay, AnswerFromShip);
        MesgerEvent.AddEvent<int, PullSmoke>(MesgerEvent.EventEnum.PullsmokePlay, OnPullsmokePlay);
        MesgerEvent.AddEvent<SkillTrigger, PullSmoke>(MesgerEvent.EventEnum.PullsmokeStop, OnPullsmokeStop);
    }

    private void OnDisable()
    {
        EventClass.RemoveListener(SToCEventCode.StoC_UseSkill, OnUseSkill);
        MesgerEvent.RemoveEvent<int, SkillTrigger>(MesgerEvent.EventEnum.TorpedoFilledIsCanPlay, OnTorpedoFilledIsCanPlay);
        MesgerEvent.RemoveEvent<SkillTrigger>(MesgerEvent.EventEnum.SkillSpeedIsCanPlay, AnswerFromShip);
        MesgerEvent.RemoveEvent<int, PullSmoke>(MesgerEvent.EventEnum.PullsmokePlay, OnPullsmokePlay);
        MesgerEvent.RemoveEvent<SkillTrigger, PullSmoke>(MesgerEvent.EventEnum.PullsmokeStop, OnPullsmokeStop);
    }

    private void OnUseSkill(SessionData data)
    {
        Ans_UseSkill ans = data.getData<Ans_UseSkill>();
        SkillTrigger skill = SkillSystem.Ins.GetSkill(ans.seatID, ans.skillID);
        if (skill == null)
        {
            return;
        }
        switch ((SkillPhase)ans.phase)
        {
            case SkillPhase.Guid:
                // The lengths come from the skill's config; the cooldown counts from the start of
                // the wind-up.
                skill.GuidTime = skill.SkillInfo.SetupTime;
                skill.KeepTime = skill.SkillInfo.KeepTime;
                skill.SkillCDTime = skill.SkillInfo.SetupTime + skill.SkillInfo.SkillCD;
                SkillSystem.Ins.Guid(skill);
                SkillIcon icon;
                if (NFLSceneManager.player != null && ans.seatID == NFLSceneManager.player.seatID && m_Icons.TryGetValue(ans.skillID, out icon))
                {
                    icon.ShowPlay(skill);
                    StartCoroutine(_guidProcess(skill).SetProcess());
                }
                break;
            case SkillPhase.Play:
                SkillSystem.Ins.Play(skill);
                SKillGuidProcess process;
                if (m_Processes.TryGetValue(skill, out process))
                {
                    process.HideProcess();
                }
                break;
            case SkillPhase.CD:
                SkillSystem.Ins.StopSkill(skill);
                break;
            case SkillPhase.CanPlay:
                SkillSystem.Ins.StopCD(skill);
                break;
        }
    }

    /// <summary>The wind-up bar of the player's skill, made under the bar on its first wind-up.</summary>
    private SKillGuidProcess _guidProcess(SkillTrigger skill)
    {
        SKillGuidProcess process;
        if (!m_Processes.TryGetValue(skill, out process))
        {
            process = SKillGuidProcess.CreateProcess(skill, transform);
            m_Processes[skill] = process;
        }
        return process;
    }

    private void OnTorpedoFilledIsCanPlay(int seatID, SkillTrigger skill)
    {
        AnswerFromShip(skill);
    }

    /// <summary>The smoke screen lies where the seat's ship lays it, with its trigger box.</summary>
    private void OnPullsmokePlay(int seatID, PullSmoke smoke)
    {
        Wars_ShipLocalValue ship = NFLSceneManager.FindShip(seatID);
        if (ship != null)
        {
            smoke.transform.position = ship.transform.position;
            smoke.SetBox(ship);
        }
    }

    /// <summary>The smoke screen clears when its skill stops.</summary>
    private void OnPullsmokeStop(SkillTrigger skill, PullSmoke smoke)
    {
        Destroy(smoke.gameObject);
    }

    /// <summary>The player's ship answers for its own skills: it may use them while afloat.</summary>
    private void AnswerFromShip(SkillTrigger skill)
    {
        Wars_ShipLocalValue ship = NFLSceneManager.player;
        if (ship != null && ship.seatID == skill.Setid)
        {
            skill.CanPlay = !ship.sunk;
        }
    }
}
