/*
 * Shows one admin chat line as a bracketed sender name followed by the message, laid out side by
 * side inside this object's bar. SetAdminInfoBar fills both texts while they are hidden, then
 * starts two coroutines that each wait for the end of a frame. The first uses the measured name
 * width to place and size the message. The second reads the message's resulting height to size the
 * bar's layout element, then fades both texts in. Both text objects need a CanvasGroup for the
 * hide and show to work.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AdminInfoCtrl : MonoBehaviour
{
    public Text AdminName;

    public Text AdminMessage;

    public RectTransform adminInfo_RectTrans;

    public LayoutElement adminInfo_LayOutElement;

    bool _needInit = false;

    MsgClass.Ans_Chat chatInfo;

    /// <summary>
    /// Keeps the chat record, hides both texts so the unpositioned layout never shows, fills them,
    /// then begins positioning.
    /// </summary>
    public  void SetAdminInfoBar(
        MsgClass.Ans_Chat curChatInfo)
    {
        chatInfo = curChatInfo;

        AdminName.gameObject.GetComponent<CanvasGroup>().alpha = 0;
        AdminMessage.gameObject.GetComponent<CanvasGroup>().alpha = 0;

        AdminName.text = "["+ chatInfo.fromPlayerName+"] ";
        AdminMessage.text = chatInfo.msg;


        InitNameAndMessagePos();
    }

    void InitNameAndMessagePos()
    {
        AdminName.gameObject.SetActive(true);
        AdminMessage.gameObject.SetActive(true);
        StartCoroutine(_processPosition());
    }


    /// <summary>
    /// Waits one frame end so the name's rect reflects its new text. Example: a bar 300 wide with a
    /// name 60 wide puts the message at x 64 with width 236.
    /// </summary>
    IEnumerator _processPosition()
    {
        yield return new WaitForEndOfFrame();

        float offsetX = 4.0f;

        AdminName.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(offsetX,0);
        AdminMessage.gameObject.GetComponent<RectTransform>().anchoredPosition =  new Vector2(AdminName.gameObject.GetComponent<RectTransform>().anchoredPosition.x +AdminName.gameObject.GetComponent<RectTransform>().rect.width,0);
        float message_width = this.gameObject.GetComponent<RectTransform>().rect.width - AdminName.gameObject.GetComponent<RectTransform>().rect.width -4.0f;
        AdminMessage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(message_width,AdminName.gameObject.GetComponent<RectTransform>().rect.height);
        StartCoroutine(_processPosition2());

    }

    /// <summary>
    /// A second frame wait lets the message wrap to its new width before its height is read, adding
    /// 5 units of padding.
    /// </summary>
    IEnumerator _processPosition2()
    {
        yield return new WaitForEndOfFrame();

        adminInfo_LayOutElement.preferredHeight = AdminMessage.gameObject.GetComponent<RectTransform>().rect.height + 5.0f;

        AdminName.gameObject.GetComponent<CanvasGroup>().alpha = 1;
        AdminMessage.gameObject.GetComponent<CanvasGroup>().alpha = 1;
    }
}
