using UnityEngine;
using UnityEngine.UI;
using NFLCfg;

/// <summary>
/// The tooltip: a name and a description shown beside the item they belong to.
/// </summary>
public class TipPanel : BaseUIClass
{
    public static TipPanel Instance;

    public Text m_NameText;
    public Text m_DescText;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>Shows the skill's name and description at the item.</summary>
    public void SetItemInfo(WarsSkillCfg skill, RectTransform item)
    {
        m_NameText.text = skill.SkillName;
        m_DescText.text = skill.SkillDesc;
        transform.position = item.position;
        SetVisible(true);
    }
}
