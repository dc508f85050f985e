using UnityEngine;

/// <summary>
/// Base of the skill handlers. A plain class: SkillSystem makes handlers with Activator and tests
/// them against null, so it gives its subclasses the engine's Instantiate itself.
/// </summary>
[System.Serializable]
public class SkillBase
{
    protected static GameObject Instantiate(GameObject original)
    {
        return Object.Instantiate(original);
    }
}
