// Replacement for the ClockStone Audio Toolkit (third-party, not served by any registry): the audio configuration (categories and items); written from the game's calls.
using System;
using UnityEngine;

[Serializable]
public class AudioCategory
{
    public string Name;
    public float Volume = 1f;
    public AudioItem[] AudioItems;
}

[Serializable]
public class AudioItem
{
    public string Name;
    public float Volume = 1f;
    public bool Loop;
    // Left empty, the clip is loaded from Resources under the item's name when first played.
    public AudioClip Clip;
}
