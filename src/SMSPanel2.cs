/// <summary>
/// The battle's chat messages panel ("SMSPanelForBattle2"), hidden while the chat input is open.
/// </summary>
public class SMSPanel2 : BaseUIClass
{
}
