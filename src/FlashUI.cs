/*
 * Blinks an image by switching its alpha between fully opaque and fully transparent, keeping its
 * RGB, once every Interval seconds.
 */
using UnityEngine;

public class FlashUI : MonoBehaviour
{
    public UnityEngine.UI.Image TargetImage;

    private bool _nowShow;
    private float _flashTimer;
    public float Interval = 0.5f;

    void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            // Unscaled time keeps the blinking going while Time.timeScale is zero.
            _flashTimer -= Time.unscaledDeltaTime;
            if (_flashTimer <= 0.0001f)
            {
                _nowShow = !_nowShow;
                TargetImage.color = new Color(TargetImage.color.r, TargetImage.color.g, TargetImage.color.b,
                    _nowShow ? 1 : 0);
                _flashTimer = Interval;
            }
        }
    }


}
