using System.Collections;
using UnityEngine;

/// <summary>
/// The tutorial's camera work beside the battle camera: the screen's fades, the opening pan over
/// the fleet, and the look-around input, on in the steps where the player turns the view or aims
/// and off in the others.
/// </summary>
public class TutorialCamera : MonoBehaviour
{
    public static TutorialCamera _instance;

    /// <summary>The black cover over the screen: alpha 1 hides the scene.</summary>
    public CanvasGroup Transition;

    /// <summary>The opening pan: from, to (the camera's position, looking at the fleet) and its length.</summary>
    public Vector3 Step1From = new Vector3(-300f, 80f, -300f);
    public Vector3 Step1To = new Vector3(0f, 40f, -200f);
    public float Step1Seconds = 4f;

    /// <summary>The steps in which the player may turn the view.</summary>
    private static readonly Step[] LookSteps = { Step.Step2, Step.Step5, Step.Step6, Step.Step8, Step.Step9, Step.Step11, Step.Step12, Step.Step14, Step.Step16 };

    private Step m_Step = Step.Step17;

    /// <summary>The battle camera's zoom.</summary>
    public float zoomValue
    {
        get { return BattleCamera._ins.zoomValue; }
        set { BattleCamera.SetZoomValue(value); }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    private void Update()
    {
        TutorialManager manager = NFLSceneManager._instance as TutorialManager;
        if (manager == null || manager.CurrentStep == m_Step)
        {
            return;
        }
        m_Step = manager.CurrentStep;
        if (System.Array.IndexOf(LookSteps, m_Step) >= 0)
        {
            BattleCamera._ins.StartCameraRotate();
        }
        else
        {
            _lookOff();
        }
    }

    /// <summary>After the delay, fades the cover to the alpha over the duration; fades queue by their delays.</summary>
    public void SetTransitionAni(float delay, float targetAlpha, float duration)
    {
        StartCoroutine(_fade(delay, targetAlpha, duration));
    }

    private IEnumerator _fade(float delay, float targetAlpha, float duration)
    {
        yield return new WaitForSeconds(delay);
        float from = Transition.alpha;
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            Transition.alpha = Mathf.Lerp(from, targetAlpha, t / duration);
            yield return null;
        }
        Transition.alpha = targetAlpha;
    }

    /// <summary>The opening pan over the fleet; when it ends the tutorial goes on to step 2.</summary>
    public void SetStep1CameraMovement(TutorialManager manager)
    {
        StartCoroutine(_step1Movement(manager));
    }

    private IEnumerator _step1Movement(TutorialManager manager)
    {
        Transform cam = Camera.main.transform;
        for (float t = 0f; t < Step1Seconds; t += Time.deltaTime)
        {
            cam.position = Vector3.Lerp(Step1From, Step1To, t / Step1Seconds);
            cam.LookAt(Vector3.zero);
            yield return null;
        }
        manager.CurrentStep = Step.Step2;
    }

    public void ResetStep2CameraTouchInput()
    {
        _lookOff();
    }

    public void ResetStep5CameraTouchInput()
    {
        _lookOff();
    }

    public void ResetStep11CameraTouchInput()
    {
        _lookOff();
    }

    public void ResetStep14CameraTouchInput()
    {
        _lookOff();
    }

    private void _lookOff()
    {
        BattleCamera._ins.StopCameraRotate();
    }
}
