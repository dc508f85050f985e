using NFLCfg;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An officer's card: portrait, name and level, with a selection mark; a click calls the
/// registered callbacks with the card.
/// </summary>
public class OfficerIcon : MonoBehaviour
{
    public delegate void ClickDel(OfficerIcon icon);

    public RawImage m_Icon;
    public Text m_NameText;
    public Text m_LvText;
    public GameObject m_SelectedObj;

    private WarsOfficerInfo m_Info;
    private ClickDel m_ClickDel;

    private void Awake()
    {
        UGUIListener.Get(gameObject).onClick = _onClick;
    }

    /// <summary>Shows the officer; null empties the card.</summary>
    public void SetItem(WarsOfficerInfo info)
    {
        if (info == null)
        {
            Init();
            return;
        }
        m_Info = info;
        gameObject.SetActive(true);
        m_Icon.texture = Resources.Load<Texture>("Icon/Officer/" + info.ID);
        m_NameText.text = Wars_Values.stringsDic[2033 + (int)info.Job] + " " + info.ID;
        m_LvText.gameObject.SetActive(true);
        m_LvText.text = "Lv " + info.Lv;
    }

    /// <summary>Empties the card and hides it.</summary>
    public void Init()
    {
        m_Info = null;
        m_Icon.texture = null;
        m_NameText.text = string.Empty;
        m_LvText.text = string.Empty;
        SetSelectedEffect(false);
        gameObject.SetActive(false);
    }

    public void HideLvString()
    {
        m_LvText.gameObject.SetActive(false);
    }

    public void SetSelectedEffect(bool isSelected)
    {
        m_SelectedObj.SetActive(isSelected);
    }

    /// <summary>Adds a callback of the click; each registration is called once per click.</summary>
    public void RegistClickCallback(ClickDel del)
    {
        m_ClickDel += del;
    }

    public void RemoveClickCallback(ClickDel del)
    {
        m_ClickDel -= del;
    }

    public int GetOfficerID()
    {
        return m_Info == null ? 0 : m_Info.ID;
    }

    public int GetServerID()
    {
        return m_Info == null ? -1 : m_Info.ServerID;
    }

    public int GetDockID()
    {
        return m_Info == null ? -1 : m_Info.Dock;
    }

    private void _onClick(GameObject go)
    {
        if (m_ClickDel != null)
        {
            m_ClickDel(this);
        }
    }
}
