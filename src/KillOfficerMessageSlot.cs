/*
 * One officer-kill entry. Awake fills its text from string DieMsg, SetIcon passes the officer info
 * on to Icon, and SetAlpha fades the entry through its CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillOfficerMessageSlot : MonoBehaviour
{

    public OfficerIcon Icon;
    public Text Message;
    [SerializeField]
    private CanvasGroup _canvasGroup;

    public const int DieMsg = 2266;

    public void SetIcon(NFLCfg.WarsOfficerInfo info)
    {
        Icon.SetItem(info);
    }

    public void SetAlpha(float alphaValue)
    {
        _canvasGroup.alpha = alphaValue;
    }

    void Awake()
    {
        string diestr;
        // If the ID is missing, the text is set to null.
        Wars_Values.stringsDic.TryGetValue(DieMsg, out diestr);
        Message.text = diestr;
    }
    void Update()
    {
        
    }
}
