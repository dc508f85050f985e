// Replacement for the ClockStone Audio Toolkit (third-party, not served by any registry): ObjectPoolController.Destroy without pooling; written from the game's calls.
using UnityEngine;

public static class ObjectPoolController
{
    // No pools are configured, so every object is destroyed the Unity way.
    public static void Destroy(GameObject obj)
    {
        UnityEngine.Object.Destroy(obj);
    }
}
