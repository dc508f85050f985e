using System.Collections;
using UnityEngine;

/// <summary>
/// Hands a pooled 3D sound object back to SourceManager2's pool once its sound has finished.
/// </summary>
public class SoundObjReBackCtrl : MonoBehaviour
{
    public void RecycleSoundObj(string soundName, SoundType type)
    {
        StopAllCoroutines();
        StartCoroutine(WaitAndReturn(soundName, type));
    }

    private IEnumerator WaitAndReturn(string soundName, SoundType type)
    {
        // The play event starts the sound this frame; the check begins on the next one.
        yield return null;
        Fabric.Component com = GetComponent<Fabric.Component>();
        while (com != null && com.IsPlaying())
        {
            yield return null;
        }
        // The manager may be gone after a scene change.
        if (SourceManager2.ins == null)
        {
            yield break;
        }
        switch (type)
        {
            case SoundType.Bullet:
                SourceManager2.ins.ReBackToBulletSoundDic(soundName, gameObject);
                break;
            case SoundType.Gun:
                SourceManager2.ins.ReBackToGunSoundDic(soundName, gameObject);
                break;
            default:
                SourceManager2.ins.ReBackToOther3DSoundDic(soundName, gameObject);
                break;
        }
    }
}
