using UnityEngine;

/// <summary>
/// The player's weapons on the battle screen.
/// </summary>
public class WeaponControl : MonoBehaviour
{
    /// <summary>The player's ship's guns by gun set (Wars_NavalGun.gunSetIndex); null before Start.</summary>
    public System.Collections.Generic.List<Wars_NavalGun>[] _gunSets;
    /// <summary>The gun set that fires; whether the guns (not the planes) are in use.</summary>
    public int m_CurrentWeapon;
    public bool m_IsGunUse;
    public BattleWeaponIcon m_WeaponIcon;

    /// <summary>Sorts the player's ship's guns into their sets and builds the weapon buttons, the
    /// first set chosen.</summary>
    void Start()
    {
        Wars_NavalGun[] guns = NFLSceneManager.player.GetComponentsInChildren<Wars_NavalGun>();
        int count = 0;
        foreach (Wars_NavalGun gun in guns)
        {
            count = System.Math.Max(count, gun.gunSetIndex + 1);
        }
        _gunSets = new System.Collections.Generic.List<Wars_NavalGun>[count];
        for (int i = 0; i < count; i++)
        {
            _gunSets[i] = new System.Collections.Generic.List<Wars_NavalGun>();
        }
        foreach (Wars_NavalGun gun in guns)
        {
            _gunSets[gun.gunSetIndex].Add(gun);
        }
        m_WeaponIcon.InitWeaponType(0);
    }

    public void SetGunUseType()
    {
        m_IsGunUse = true;
    }

    /// <summary>The gun set fires from now on; the weapon icon shows it.</summary>
    public void ChangeCurrentWeapon(int gunSet)
    {
        m_CurrentWeapon = gunSet;
        m_WeaponIcon.SetWeaponIcon(gunSet);
    }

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
}
