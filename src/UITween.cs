using System.Collections;
using UnityEngine;

/// <summary>
/// Simple UI tweens run as coroutines by the caller.
/// </summary>
public class UITween
{
    public static readonly UITween ins = new UITween();

    /// <summary>
    /// Fades the object's CanvasGroup (added when missing) from one alpha to another over the seconds.
    /// </summary>
    public IEnumerator ShowA_Cor(GameObject obj, float fromAlpha, float toAlpha, float seconds)
    {
        CanvasGroup group = obj.GetComponent<CanvasGroup>();
        if (group == null)
        {
            group = obj.AddComponent<CanvasGroup>();
        }
        float elapsed = 0f;
        group.alpha = fromAlpha;
        while (elapsed < seconds)
        {
            yield return null;
            elapsed += Time.deltaTime;
            group.alpha = Mathf.Lerp(fromAlpha, toAlpha, elapsed / seconds);
        }
    }
}
