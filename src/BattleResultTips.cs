using UnityEngine;

/// <summary>
/// The result animation a cinema step may hold (AchievementComplete.ResultAnime); nothing plays it.
/// </summary>
public class BattleResultTips : MonoBehaviour
{
}
