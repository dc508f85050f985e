using UnityEngine;

/// <summary>
/// The battle's settings: picking the steering scheme shows its controls and tells the listener
/// which object is now in use.
/// </summary>
public class BattleSettingPanel : BaseUIClass
{
    /// <summary>One button and one controls object per ShipOperateType, in its order.</summary>
    public GameObject[] m_OperateTypeBtns;
    public GameObject[] m_OperateTypeObjs;

    public UGUIListener.VoidDelegate operateTypeChangeEvent;

    private void Awake()
    {
        for (int i = 0; i < m_OperateTypeBtns.Length; i++)
        {
            UGUIListener.Get(m_OperateTypeBtns[i]).onClick = OnClickOperateType;
        }
    }

    private void OnClickOperateType(GameObject btn)
    {
        int type = System.Array.IndexOf(m_OperateTypeBtns, btn);
        Singleton<CommonFunc>.Instance.SetCurShipOperateType((ShipOperateType)type);
        for (int i = 0; i < m_OperateTypeObjs.Length; i++)
        {
            m_OperateTypeObjs[i].SetActive(i == type);
        }
        if (operateTypeChangeEvent != null)
        {
            operateTypeChangeEvent(m_OperateTypeObjs[type]);
        }
    }
}
