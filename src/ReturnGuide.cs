using System;

/// <summary>
/// The special step GuidePlayManager.SpecialPlay starts when the player is away from the main menu:
/// a step like any other whose target leads back.
/// </summary>
[Serializable]
public class ReturnGuide : GuideBase
{
}
