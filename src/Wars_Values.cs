using System.Collections.Generic;

/// <summary>
/// Values shared across the game.
/// </summary>
public static class Wars_Values
{
    /// <summary>World units per kilometre of config distance.</summary>
    public static float DistanceRate = 50f;

    /// <summary>Sound name to its Resources path; an empty path means there is nothing to load.</summary>
    public static Dictionary<string, string> AudioPathDic = new Dictionary<string, string>();
}
