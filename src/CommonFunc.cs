using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Helpers shared by the game's panels and managers.
/// </summary>
public class CommonFunc : Singleton<CommonFunc>
{
    /// <summary>
    /// The squads in the air within radius of the player's ship (XZ plane), one position per owner
    /// seat (the nearest squad); null when there is no player.
    /// </summary>
    public Dictionary<int, Vector3> GetPlayerNearbyPlanesPostion(float radius)
    {
        Wars_ShipLocalValue player = SYRITRASceneManager.player;
        if (player == null)
        {
            return null;
        }
        Vector3 center = player.transform.position;
        Dictionary<int, Vector3> result = new Dictionary<int, Vector3>();
        Dictionary<int, float> nearest = new Dictionary<int, float>();
        foreach (Wars_ShipLocalValue ship in Object.FindObjectsOfType<Wars_ShipLocalValue>())
        {
            foreach (NFL_PlaneMovement squad in ship.FlyingSquads)
            {
                if (squad == null || !squad.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Vector3 pos = squad.transform.position;
                float dx = pos.x - center.x;
                float dz = pos.z - center.z;
                float sqr = dx * dx + dz * dz;
                float best;
                if (sqr <= radius * radius && (!nearest.TryGetValue(ship.seatID, out best) || sqr < best))
                {
                    nearest[ship.seatID] = sqr;
                    result[ship.seatID] = pos;
                }
            }
        }
        return result;
    }

    /// <summary>The language the game is played in: the device's.</summary>
    public SystemLanguage GetUsedLanguage()
    {
        return Application.systemLanguage;
    }

    /// <summary>A box without buttons that stays while a request of this type runs.</summary>
    public void ShowSendMsgBox(MessageBoxType type)
    {
        MessageBox.Show(new MessageBoxInfo { type = type, contentStrId = 11, isShowOk = false });
    }

    /// <summary>A box with the text and an OK button.</summary>
    public void ShowMsgBox(string content)
    {
        MessageBox.Show(new MessageBoxInfo { contentStr = content });
    }

    /// <summary>A copy of the object that shares nothing with it.</summary>
    public T DeepClone<T>(T obj)
    {
        return JsonMapper.ToObject<T>(JsonMapper.ToJson(obj));
    }

    /// <summary>Puts the typing focus in the input field.</summary>
    public void SetInputFieldSelect(InputField field)
    {
        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(field.gameObject);
        }
        field.ActivateInputField();
    }

    /// <summary>The displacement of the ship in the chosen dock, armor included.</summary>
    public int GetCurrentShipDis(bool withArmor)
    {
        PlayerData p = Wars_Values.p_data;
        return p.p_ships[p.GetDockSelected()].displacement;
    }

    /// <summary>A box with the UI string the server's error code names.</summary>
    public void ShowErrorMsgBox(int errorCode)
    {
        string text;
        ShowMsgBox(Wars_Values.stringsDic.TryGetValue(errorCode, out text) ? text : Wars_Values.stringsDic[43]);
    }
    /// <summary>The battle's steering scheme the player picked in the settings (the wheel at first).</summary>
    public ShipOperateType GetCurShipOperateType()
    {
        return (ShipOperateType)PlayerPrefs.GetInt("NFLOperateType", (int)ShipOperateType.Rudder);
    }

    public void SetCurShipOperateType(ShipOperateType type)
    {
        PlayerPrefs.SetInt("NFLOperateType", (int)type);
    }

    /// <summary>The bearing from one point to another on the sea, clockwise from +Z in degrees.</summary>
    public static float GetTargetAngle(Vector3 from, Vector3 to)
    {
        return Mathf.Atan2(to.x - from.x, to.z - from.z) * Mathf.Rad2Deg;
    }

    /// <summary>A name that fits a result row: longer than 10 characters, it is cut to 8 and "..".</summary>
    public string GetShortName(string name)
    {
        return name.Length <= 10 ? name : name.Substring(0, 8) + "..";
    }

    /// <summary>The win condition as the player reads it; a time limit is told in minutes.</summary>
    public string GetWinConditionStr(NFLCfg.WarsWinConditionCfg cfg)
    {
        return GamePlayUtility.StringReplaceDigit(cfg.TextID, (cfg.Value / 60).ToString());
    }

    /// <summary>A copy just put under its parent sits at the parent's origin, unturned and unscaled.</summary>
    public void NormalizeTrans(RectTransform trans)
    {
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
    }
}
