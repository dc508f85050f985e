/*
 * One row of the kill or hit display. SetKillMessage fills a text row and hides its icons.
 * SetIconAndCount picks an icon animation or texture for a HitType and shows a count of up to two
 * digits using sprites. The icon's position depends on the message width, so SetIconAndCount only
 * raises _needSetIcon, and the next Update places the icon and turns it on. SetAlpha fades the
 * whole row through its CanvasGroup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KillMessageSlot : MonoBehaviour
{
    private Vector2 _tmpVector2 = default(Vector2);
    private Rect _tmpRect = default(Rect);

    public RawImage Icon;
    public RectTransform IconTrans;
    public AnimatorRePlaySetting AnimatorIcon;
    public Text Message;
    public RectTransform MessageRTrans;
    public AnimatedUI IconAnime;
    /// <summary>
    /// Distance from the message rect's left edge at which the icon is placed.
    /// </summary>
    public float offsetX = 80.0f;

    [SerializeField]
    private CanvasGroup _canvasGroup;

    /// <summary>
    /// Set by SetIconAndCount and cleared by SetKillMessage or by Update once the icon has been
    /// placed.
    /// </summary>
    private bool _needSetIcon;



    //连杀图标，和播放动画
    public Image CountIconTens;
    public Image CountIconDigits;
    /// <summary>
    /// The highest count shown, since only two digit images exist.
    /// </summary>
    private int _maxCount = 99;
    public Animator AniController;
    [SerializeField]
    private List<Sprite> _digitSpriteList;


    public void SetVisible(bool visible)
    {
        if (visible)
        {
            // IconAnime restarts only when the row goes from hidden to shown, not on every call.
            if (!gameObject.activeInHierarchy && IconAnime != null)
            {
                IconAnime.StartPlay();
            }

        }
        else
        {
            // Hiding the row also turns the icon off. It comes back only through Update after a
            // later SetIconAndCount.
            Icon.gameObject.SetActive(false);
            if (AnimatorIcon != null)
                AnimatorIcon.gameObject.SetActive(false);
        }
        gameObject.SetActive(visible);

    }

    public void SetKillMessage(string msg, Color textColor)
    {
        Message.text = msg;
        Message.color = textColor;
        Icon.gameObject.SetActive(false);
        if (AnimatorIcon != null)
            AnimatorIcon.gameObject.SetActive(false);
        // Clears any icon placement still pending, so a text row never shows an icon.
        _needSetIcon = false;
    }

    public void SetMessage(string msg, Color textColor)
    {
        Message.text = msg;
        Message.color = textColor;

    }

    public void SetIconAndCount(int num, HitType type)
    {
        // Without both digit images the method returns before doing anything, and the icon flag
        // stays unchanged.
        if (CountIconDigits == null || CountIconTens == null)
        {
            return;
        }
        switch (type)
        {
            // Normal and HitPlane pick AnimatorIcon animation 0 or 1. The texture types below load
            // an icon and crop uvRect to one cell: Torpedo uses 1/3 by 1/7, while OnFire and
            // Flooding use 0.5 by 0.25, one cell of a 2×4 grid.
            case HitType.Normal:
                if (AnimatorIcon != null)
                    AnimatorIcon.ReplaceAnimation(0);
                break;
            case HitType.HitPlane:
                if (AnimatorIcon != null)
                    AnimatorIcon.ReplaceAnimation(1);
                break;
            case HitType.Torpedo:
                if (Icon != null)
                {
                    Icon.texture = GamePlayUtility.LoadIcon(GamePlayUtility.LoadIconType.None, "TorpedoHit");
                    _tmpRect = Icon.uvRect;
                    _tmpRect.width = 1f / 3f;
                    _tmpRect.height = 1f / 7f;
                    Icon.uvRect = _tmpRect;
                    _tmpVector2.x = 683;
                    _tmpVector2.y = 293;
                    IconTrans.sizeDelta = _tmpVector2;
                }
                
                break;
            case HitType.OnFire:
                if (Icon != null)
                {
                    Icon.texture = GamePlayUtility.LoadIcon(GamePlayUtility.LoadIconType.None, "OnFireHint");

                    _tmpRect = Icon.uvRect;
                    _tmpRect.width = 0.5f;
                    _tmpRect.height = 0.25f;
                    Icon.uvRect = _tmpRect;

                    _tmpVector2.x = 256f;
                    _tmpVector2.y = 128f;
                    IconTrans.sizeDelta = _tmpVector2;
                    // Forces the count off for this notice, but only when Icon is set.
                    num = 0;
                }
                break;
            case HitType.Flooding:
                if (Icon != null)
                {
                    Icon.texture = GamePlayUtility.LoadIcon(GamePlayUtility.LoadIconType.None, "FloodingHint");

                    _tmpRect = Icon.uvRect;
                    _tmpRect.width = 0.5f;
                    _tmpRect.height = 0.25f;
                    Icon.uvRect = _tmpRect;

                    _tmpVector2.x = 256f;
                    _tmpVector2.y = 128f;
                    IconTrans.sizeDelta = _tmpVector2;
                    num = 0;
                }
                break;
        }
        
        if(AnimatorIcon!=null)
            AnimatorIcon.gameObject.SetActive(true);

        // Example: 120 is clamped to 99.
        if (num > _maxCount)
        {
               num = _maxCount;
        }
        // Restarts the "Number" animation from the beginning on every update.
        AniController.Play("Number", -1, 0f);
        

        // Example: 27 shows digit sprite 7 and tens sprite 2, and 5 hides the tens image. A count
        // of 0 or less hides both.
        if (num > 0)
        {
            // 个位数
            var singleD = num % 10;
            CountIconDigits.sprite = _digitSpriteList[singleD];
            CountIconDigits.gameObject.SetActive(true);
            // 十位数
            var tenD = (num/10)%10;
            if (tenD <= 0)
            {
                CountIconTens.gameObject.SetActive(false);
            }
            else
            {
                CountIconTens.gameObject.SetActive(true);
                CountIconTens.sprite = _digitSpriteList[tenD];
            }
        }
        else
        {
            CountIconDigits.gameObject.SetActive(false);
            CountIconTens.gameObject.SetActive(false);
        }
        // Set for every hit type, so Update also turns Icon on for the Normal and HitPlane types.
        _needSetIcon = true;
    }

    public void SetAlpha(float alphaValue)
    {
        _canvasGroup.alpha = alphaValue;
    }

    void Update()
    {
        if (_needSetIcon)
        {
            // posX is -width/2 + offsetX. Example: a message 400 wide with the default offset
            // gives -200 + 80 = -120. The icon keeps its y position.
            var rect = MessageRTrans.rect;
            var posX = rect.width / 2.0f * -1.0f + offsetX;
            var iconRecTrans = Icon.gameObject.transform as RectTransform;
            _tmpVector2.x = posX;
            _tmpVector2.y = iconRecTrans.anchoredPosition.y;
            iconRecTrans.anchoredPosition = _tmpVector2;
            Icon.gameObject.SetActive(true);
            _needSetIcon = false;
        }
    }

    public enum HitType
    {
        Normal,
        HitPlane,
        Torpedo,
        OnFire,
        Flooding,
    }
}
