using UnityEngine;

/// <summary>
/// On an enemy ship of the tutorial: counts the player's shells that hit it while enabled and,
/// after HitNum of them, moves the tutorial on to TargetStep.
/// </summary>
public class TutorialEnemyCheckBullets : MonoBehaviour
{
    public int HitNum;
    public Step TargetStep;

    public void OnHit()
    {
        HitNum--;
        if (HitNum == 0)
        {
            ((TutorialManager)NFLSceneManager._instance).CurrentStep = TargetStep;
        }
    }
}
