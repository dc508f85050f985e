/// <summary>
/// A notice that pops up over the lobby; the tutorial closes it before each step.
/// </summary>
public class PopNoticePanel : BaseUIClass
{
    public void ShowPopNotice(bool isShow)
    {
        SetVisible(isShow);
    }
}
