/*
 * A guide step that works like GuideBase, except that the target button ends the step when the
 * pointer enters it rather than when it is clicked. Its EndGuide is overridden so that it removes
 * that onEnter handler instead of an onClick one.
 */
using System;
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;


[Serializable]
public class ArmorAddGuide : GuideBase
{
    protected override void _onClickOfficer(GameObject obj)
    {
        _guidePlayManager.OfficerCommentUI.gameObject.SetActive(false);
        if (TargetButton != null)
        {
            Singleton<HighLightEffectWidget>.Instance.SetHighLight(NeedClone, TargetUI, TargetButton);
            // EndGuide must remove this onEnter handler, because base.EndGuide removes only an
            // onClick handler.
            UGUIListener.Get(TargetButton.gameObject).onEnter += _onClickButton;
        }
        else
        {
            EndGuide();
        }
    }

    public override void EndGuide()
    {
        if (!string.IsNullOrEmpty(_officerComment)) //檢查是否空值
        {
            _guidePlayManager.OfficerCommentText.text = string.Empty;
            UGUIListener.Get(_guidePlayManager.OfficerCommentUI.gameObject).onClick -= _onClickOfficer;
            _guidePlayManager.OfficerCommentUI.gameObject.SetActive(false);
        }
        if (TargetButton != null)
        {
            Singleton<HighLightEffectWidget>.Instance.CancelHighLight(TargetUI);
            UGUIListener.Get(TargetButton.gameObject).onEnter -= _onClickButton;
        }
        this.gameObject.SetActive(false);
        _triggerNextGuide();
    }
}
