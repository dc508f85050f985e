/*
 * Guide step for an open message box. Instead of the officer comment and the shared highlight, it
 * moves the manager's press finger under the box's confirm button and ends when that button is
 * clicked. If no message box is showing, or it has no confirm button, the step ends at once and
 * play moves on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MsgBoxGuide : GuideBase
{
    private RectTransform _pressFinger;
    /// <summary>
    /// Where the finger came from, so CancelHighLight can put it back; it stays null if
    /// SetHighLight did not move the finger.
    /// </summary>
    private Transform _fingerOldParent;
    private Vector3 _tmpVector3 = new Vector3(1f, 1f, 1f);

    public override void StartGuide(GuidePlayManager mgr)
    {
        _setGuidePlayManager(mgr);
        this.gameObject.SetActive(true);
        if (MessageBox.ins.m_IsShowing)
        {
            TargetUI = MessageBox.ins.GetConfirmButton().transform as RectTransform;
            TargetButton = TargetUI;
            _pressFinger = mgr.PressFinger;
            if (TargetButton != null)
            {
                SetHighLight(TargetButton);
                UGUIListener.Get(TargetButton.gameObject).onClick += _onClickButton;
            }
            else
            {
                EndGuide();
            }
        }
        else
        {
            EndGuide();
        }
    }

    public override void EndGuide()
    {
        if (TargetButton != null)
        {
            CancelHighLight();
            UGUIListener.Get(TargetButton.gameObject).onClick -= _onClickButton;
        }
        this.gameObject.SetActive(false);
        _triggerNextGuide();
    }

    private void SetHighLight(RectTransform buttonToPress)
    {
        if (buttonToPress != null && _pressFinger != null)
        {
            _fingerOldParent = _pressFinger.parent;
            // worldPositionStays false keeps the finger's local placement relative to the button.
            _pressFinger.SetParent(buttonToPress.transform, false);
            _pressFinger.gameObject.SetActive(true);
        }
    }

    private void CancelHighLight()
    {
        if (_pressFinger != null && _fingerOldParent != null)
        {
            _pressFinger.SetParent(_fingerOldParent, false);

            _pressFinger.gameObject.SetActive(false);
        }
    }

    protected override void _selfUpdate()
    {
    }
}
