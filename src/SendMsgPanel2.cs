/// <summary>
/// The battle's chat input panel.
/// </summary>
public class SendMsgPanel2 : BaseUIClass
{
    /// <summary>Hidden (its Close button or Escape), it brings the chat button back.</summary>
    public override void SetVisible(bool isVisible)
    {
        base.SetVisible(isVisible);
        if (!isVisible)
        {
            UIManager.ins.GetCompByName<SMSPanel2>("SMSPanelForBattle2").SetVisible(true);
        }
    }
}
