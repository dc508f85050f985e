/// <summary>
/// The battle's chat input panel.
/// </summary>
public class SendMsgPanel2 : BaseUIClass
{
}
