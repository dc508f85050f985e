/// <summary>
/// The capture points' state at the top of the battle screen, hidden while the map is open.
/// </summary>
public class CapturePointStatePanel : BaseUIClass
{
    public void ShowCapturePanel(bool isShow)
    {
        gameObject.SetActive(isShow);
    }
}
