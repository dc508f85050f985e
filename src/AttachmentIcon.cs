/*
 * Shows one icon slot, filled either from a goods ID and type or from a skill's name and icon;
 * both fillers make the slot active. Init clears the texture, name and count, but leaves the
 * slot's active state and its extra text as they are.
 */
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item or currency icon with its count.
/// </summary>
public class AttachmentIcon : MonoBehaviour
{
    public RawImage m_Icon;
    public Text m_NameText;
    public Text m_NumText;
    public Text m_ExtraText;

    public void Init()
    {
        m_Icon.texture = null;
        m_NameText.text = string.Empty;
        m_NumText.text = string.Empty;
    }

    public void SetItemInfo(int goodsID, GoodsType type, string num)
    {
        gameObject.SetActive(true);
        // Only items and officers add the ID, e.g. ITEM with ID 5 loads "Icon/ITEM 5"; every other
        // type shares one icon under its type name.
        string name = type == GoodsType.ITEM || type == GoodsType.OFFICER ? type + " " + goodsID : type.ToString();
        m_Icon.texture = Resources.Load<Texture>("Icon/" + name);
        m_NameText.text = name;
        m_NumText.text = num;
    }

    /// <summary>A named icon (a skill's) with its description and extra text.</summary>
    public void SetItemInfo(string name, string icon, string desc, string extra, GamePlayUtility.LoadIconType type)
    {
        gameObject.SetActive(true);
        m_Icon.texture = GamePlayUtility.LoadIcon(type, icon);
        m_NameText.text = name;
        m_NumText.text = extra;
        // The skill form always hides the extra mark; the goods form leaves the mark as it was.
        SetExtraMarkShow(false);
    }

    /// <summary>The "new" mark and its text (m_ExtraText).</summary>
    public void SetExtraMarkShow(bool isShow)
    {
        if (m_ExtraText != null)
        {
            m_ExtraText.gameObject.SetActive(isShow);
        }
    }

    public void SetExtraText(string text)
    {
        if (m_ExtraText != null)
        {
            m_ExtraText.text = text;
        }
    }
}
