using UnityEngine;

/// <summary>
/// The player's weapons on the battle screen.
/// </summary>
public class WeaponControl : MonoBehaviour
{
    /// <summary>The range of the player's guns in world units (the ship table's km times DistanceRate);
    /// 0 without a player.</summary>
    public static float GetPlayerCurrentGunRange()
    {
        if (NFLSceneManager.player == null || NFLSceneManager.player.shipData == null)
        {
            return 0f;
        }
        return NFLSceneManager.player.shipData.gunRange * Wars_Values.DistanceRate;
    }

    public int m_CurrentWeapon;

    public void ChangeCurrentWeapon(int gunSet)
    {
        m_CurrentWeapon = gunSet;
    }
}
