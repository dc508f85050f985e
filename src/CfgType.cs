/*
 * Names the config tables; CfgMgr builds each file path from the member's name, so renaming a
 * member changes which Resources file is loaded.
 */
namespace NFLCfg
{
    /// <summary>
    /// The config tables; each is loaded from Resources/Config/&lt;name&gt;.txt.
    /// </summary>
    public enum CfgType
    {
        WarsRandomTable,
        WarsGunSound,
        WarsString,
        WarsBattle,
        GlobalSetting,
        WarsShip,
        WarsLvLimit,
        WarsOfficer,
        WarsGrade,
        Nation,
        WarsProperty,
        WarsSkill,
        WarsOfficerTransfer,
        WarsDraw,
        WarsRandomPackageGoods,
        WarsStore,
        WarsPlane,
        WarsPlaneWeapon,
        WarsCarrier,
        WarsCarrierRunway,
        WarsCarrierHanger,
        Money,
        WarsItem,
        WarsMission,
        WarsMultiPvp,
        WarsWinCondition,
    }
}
