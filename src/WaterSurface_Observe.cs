/*
 * Skill that attaches a shared WaterSurfObserveColider to the player's ship on the first readiness
 * check. On play it shows a message chosen by the collider's Dir. Only the skill that created the
 * collider keeps it in watcher, so only that skill shows messages and clears the collider's IsOne
 * flag when its cooldown ends.
 */
using NFLCfg;
using UnityEngine;


/// <summary>
/// 触水面搜索
/// </summary>
public class WaterSurface_Observe : SkillTrigger {

   private WaterSurfObserveColider watcher;
    public override bool IsMypush { get { return true; } }

    public override bool IsCanPlay() {
        // Unlike the base check, cooldown and guide are not consulted: any call from the player's
        // own seat returns true.
        if(SYRITRASceneManager.player == null || Setid != SYRITRASceneManager.player.seatID) {
            return false;
        }
        // One collider is shared via its static instance; if it already exists, watcher stays null on
        // this skill.
        if(WaterSurfObserveColider._ins == null) {
            GameObject Go = new GameObject();
            Go.name = "WaterSurface_ObserveConlider";
            watcher = Go.AddComponent<WaterSurfObserveColider>();
            watcher.WaterSurfSkill = this;
            // Parented to the player transform with its local pose kept.
            Go.transform.SetParent(SYRITRASceneManager.player.transform, false);
        }

        return true;
    }


    public override void Play() {
        // Play goes ahead when there is no observer or when the observer shares this seat.
        if(SYRITRASceneManager.observer != null && Setid != SYRITRASceneManager.observer.seatID) {
            return;
        }
        base.Play();

        if (watcher!=null)
        {
            switch (watcher.Dir)
            {
                case WaterSurfObserveColider.Direction.Forward:
                    // Each direction shows its own string-table entry; a missing id shows nothing.
                    if (Wars_Values.stringsDic.ContainsKey(15025))
                        MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(Wars_Values.stringsDic[15025], 6);
                    break;
                case WaterSurfObserveColider.Direction.Left:
                    if (Wars_Values.stringsDic.ContainsKey(15027))
                        MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(Wars_Values.stringsDic[15027], 6);
                    break;
                case WaterSurfObserveColider.Direction.Right:
                    if (Wars_Values.stringsDic.ContainsKey(15028))
                        MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(Wars_Values.stringsDic[15028], 6);
                    break;
                case WaterSurfObserveColider.Direction.Back:
                    if (Wars_Values.stringsDic.ContainsKey(15026))
                        MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(Wars_Values.stringsDic[15026], 6);
                    break;
       
            }
        }
    }

    public override void StopCD() {
        // The base reset runs first, then the owned collider's IsOne flag is cleared.
        base.StopCD();
        if (watcher != null)
            watcher.IsOne = false;



    }

}
