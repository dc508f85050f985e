using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the level-limit notice: the name of a function just unlocked.
/// </summary>
public class ReleasedItem : MonoBehaviour
{
    public Text m_ContentText;

    public void SetContentText(string text)
    {
        m_ContentText.text = text;
    }
}
