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

    public void Init()
    {
        m_Icon.texture = null;
        m_NameText.text = string.Empty;
        m_NumText.text = string.Empty;
    }

    public void SetItemInfo(int goodsID, GoodsType type, string num)
    {
        string name = type == GoodsType.ITEM || type == GoodsType.OFFICER ? type + " " + goodsID : type.ToString();
        m_Icon.texture = Resources.Load<Texture>("Icon/" + name);
        m_NameText.text = name;
        m_NumText.text = num;
    }
}
