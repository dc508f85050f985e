using System;

/// <summary>
/// One message box to show: its text (contentStr, else the UI string contentStrId), buttons, input
/// and the OK handler, which returns true when the box may close.
/// </summary>
public class MessageBoxInfo
{
    public MessageBoxType type = MessageBoxType.Normal;
    public int contentStrId;
    public string contentStr;
    public bool isShowContent = true;
    public bool isShowOk = true;
    public bool isShowCancel;
    public string cancelStr;
    public Func<bool> okDelegate;
    public bool isShowInput;
    public int inputLengthLimit;
    public string inputTipsStr;
    public bool isShowInputDefaultStr;
    public bool isShowInputplaceholder;
    public string InputDefaultStr;
    public bool IsBigWin;
}
