/*
 * Runs the on-screen kill feed and the hit and status notices. SetKillMsg writes text into a ring
 * of slots in MessageList, colours it by camp and places it under GridRoot with a 3-second timer;
 * when more than three lines are showing, the oldest is taken down. Hit, plane-hit, fire and
 * flooding notices each use one fixed slot with its own timer, and repeated hits add to a running
 * count. Update counts every timer down, uses the seconds left as the slot's alpha and hides slots
 * at zero. It also plays queued kill prompts one at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KillMessage : MonoBehaviour
{
    public enum CampType
    {
        Enemy,
        Friend
    }

    public const int YouKillMsg = 2223;

    /// <summary>
    /// No more than three kill lines show at once; a fourth call to SetKillMsg hides the oldest
    /// one.
    /// </summary>
    private const int _maxShowCount = 3;
    private const float _showTime = 3f;
    private int _index;
    private int _nowShowCount;
    public List<KillMessageSlot> MessageList;
    public GameObject GridRoot;
    private Color _tmpColor = default(Color);
    public Color Enemy;
    public Color Friend;
    public KillMessage.CampType CType;

    /// <summary>
    /// Maps a slot index to the seconds it has left on screen. Zero means hidden, and an index has
    /// no key until it is first shown.
    /// </summary>
    private Dictionary<int, float> _timerDic = new Dictionary<int, float>();

    private float _hitMessageTimer;
    private int _hitCount;
    public KillMessageSlot HitMessage;

    private float _hitPlaneMessageTimer;
    private int _hitPlaneCount;
    public KillMessageSlot HitPlaneMessage;

    private float _onFireMessageTimer;
    public KillMessageSlot OnFireMessage;

    private float _floodingMessageTimer;
    public KillMessageSlot FloodingMessage;

    public static KillMessage Instance = null;

    /// <summary>
    /// Number of kill prompts asked for that Update has not yet started.
    /// </summary>
    private int _killPromptCount;
    private float _killPromptTimer;
    public GameObject KillPromptObj;
    public float KillPromptLength;
    private Animator _killAnimator;


    public void Init()
    {
        for (var i = 0; i < MessageList.Count; i++)
        {
            MessageList[i].Message.text = string.Empty;
            MessageList[i].SetVisible(false);
        }
    }


    public void SetKillMsg(string shooterName, string targetName, int msgID, CampType type)
    {
        // Puts the shooter and target names into the template with ID msgID. If the result is
        // empty, an error is logged but the empty line is still shown.
        var killMsg = GamePlayUtility.StringReplaceString(msgID, new string[] { shooterName, targetName });
        if (string.IsNullOrEmpty(killMsg))
        {
            Debug.LogError("Can't find kill message ID: " + msgID);
        }

        SetKillMsg(killMsg, type);
    }

    public void SetKillMsg(string msg, CampType type)
    {
        // A camp value not listed here returns before any slot, timer or count is changed.
        switch (type)
        {
            case CampType.Enemy:
                MessageList[_index].SetKillMessage(msg, Enemy);
                break;
            case CampType.Friend:
                MessageList[_index].SetKillMessage(msg, Friend);
                break;
            default:
                return;
        }
        _setTmpColor(MessageList[_index].Message.color, 1f);
        MessageList[_index].SetVisible(true);
        // Setting the timer again also starts a reused slot over, even if it was still showing.
        _timerDic[_index] = _showTime;
        ++_nowShowCount;
        if (_nowShowCount > _maxShowCount)
        {
            // Adding Count keeps the value from going negative before the modulo. Example with 5
            // slots and writes to 3, 4, 0, 1: at _index 1, (1 - 3 + 5) % 5 = 3, which is the first
            // of the four lines.
            var oldest = (_index - _maxShowCount +MessageList.Count)%MessageList.Count;
            // Taking the slot out of GridRoot's children removes it from the visible list.
            MessageList[oldest].gameObject.transform.SetParent(GridRoot.transform.parent);
            MessageList[oldest].SetVisible(false);
            _timerDic[oldest] = 0;
            --_nowShowCount;
        }
        MessageList[_index].gameObject.transform.SetParent(GridRoot.transform);
        // Moves to the next slot and wraps to 0 after the last one.
        _index = (_index + 1) % MessageList.Count;

    }
    
    // 击杀事件提示
    public void SetKillPrompt()
    {
        // Only adds to a counter. Update shows each prompt when KillPromptObj is inactive, so
        // calls in quick succession play one after another.
        ++_killPromptCount;
    }
   
    public void SetHitMsg(int msgID, KillMessageSlot.HitType type)
    {
        string hitMsg;
        // A missing ID is logged and the call goes on with a null string.
        Wars_Values.stringsDic.TryGetValue(msgID, out hitMsg);
        if (string.IsNullOrEmpty(hitMsg))
        {
            Debug.LogError("Can't find kill message ID: " + msgID);
        }

        SetHitMsg(hitMsg, type);
    }

    public void SetHitMsg(string msg, KillMessageSlot.HitType type)
    {
        // Each hit within the 3-second window adds to that type's count and restarts its timer.
        // The count goes back to zero only when Update hides the slot. Other hit types do nothing
        // here.
        switch (type)
        {
            case KillMessageSlot.HitType.Normal:
                ++_hitCount;
                HitMessage.SetIconAndCount(_hitCount, type);
                HitMessage.SetVisible(true);
                _hitMessageTimer = _showTime;
                break;
            case KillMessageSlot.HitType.HitPlane:
                ++_hitPlaneCount;
                HitPlaneMessage.SetIconAndCount(_hitPlaneCount, type);
                HitPlaneMessage.SetVisible(true);
                _hitPlaneMessageTimer = _showTime;
                break;
        }
    }

    public void SetOnFireMsg(KillMessageSlot.HitType type)
    {
        // A count of 0 hides both digit images, so only the icon shows.
        OnFireMessage.SetIconAndCount(0, type);
        OnFireMessage.SetVisible(true);
        _onFireMessageTimer = _showTime;
    }
    public void SetFloodingMsg(KillMessageSlot.HitType type)
    {
        FloodingMessage.SetIconAndCount(0, type);
        FloodingMessage.SetVisible(true);
        _floodingMessageTimer = _showTime;
    }
    

    private void _setTmpColor(Color tc, float alpha)
    {
        _tmpColor.r = tc.r;
        _tmpColor.g = tc.g;
        _tmpColor.b = tc.b;
        _tmpColor.a = alpha;
    }

    private void Awake()
    {
        Instance = this;
    }
    void Update()
    {
        // Skips the slot loop when no kill line is visible.
        if (_nowShowCount > 0)
        {
            for (var i = 0; i < MessageList.Count; ++i)
            {
                if (_timerDic.ContainsKey(i) == false)
                {
                    continue;
                }
                // Anything at or below 0.0001 counts as expired. The seconds left are used as
                // alpha, so the line fades out over its last second; for example, 0.5 s left gives
                // alpha 0.5.
                if (_timerDic[i] > 0.0001f)
                {
                    _timerDic[i] -= Time.deltaTime;
                    if (_timerDic[i] <= 0.0001f)
                    {
                        MessageList[i].gameObject.transform.SetParent(GridRoot.transform.parent);
                        MessageList[i].SetVisible(false);
                        _timerDic[i] = 0;
                        // Keeps _nowShowCount equal to the number of visible slots, which
                        // SetKillMsg uses to decide when to take one down.
                        --_nowShowCount;
                    }
                    else
                    {
                        MessageList[i].SetAlpha(_timerDic[i]);
                    }
                }
            }
        }

        // Hides the prompt after KillPromptLength seconds, which lets the next queued prompt
        // start.
        if (_killPromptTimer > 0.0001f)
        {
            _killPromptTimer -= Time.deltaTime;
            if (_killPromptTimer <= 0.0001f)
            {
                _killPromptTimer = 0;
                KillPromptObj.SetActive(false);
            }
        }

        // The next prompt starts only when the previous one is hidden. The Animator is looked up
        // once, and "GunFireKill" is restarted from time 0 each time.
        if (_killPromptCount > 0 && KillPromptObj != null && KillPromptObj.activeSelf == false)
        {
            --_killPromptCount;
            _killPromptTimer = KillPromptLength;
            KillPromptObj.SetActive(true);
            if (_killAnimator == null)
            {
                _killAnimator = KillPromptObj.GetComponent<Animator>();
            }
            if (_killAnimator != null)
            {
                _killAnimator.Play("GunFireKill", 0, 0);
            }
        }
        // Timing depends on whether the slot is active, not on the timer value. When the slot
        // expires, the hit count is reset, so the next hit starts again from 1.
        if (HitMessage.gameObject.activeSelf)
        {
            _hitMessageTimer -= Time.deltaTime;
            if (_hitMessageTimer <= 0.0001f)
            {
                _hitMessageTimer = 0;
                _hitCount = 0;
                HitMessage.SetVisible(false);
            }
            else
            {
                HitMessage.SetAlpha(_hitMessageTimer);
            }
        }
        if (HitPlaneMessage.gameObject.activeSelf)
        {
            _hitPlaneMessageTimer -= Time.deltaTime;
            if (_hitPlaneMessageTimer <= 0.0001f)
            {
                _hitPlaneMessageTimer = 0;
                _hitPlaneCount = 0;
                HitPlaneMessage.SetVisible(false);
            }
            else
            {
                HitPlaneMessage.SetAlpha(_hitPlaneMessageTimer);
            }
        }

        // Fire and flooding notices fade and hide the same way but have no count.
        if (OnFireMessage.gameObject.activeSelf)
        {
            _onFireMessageTimer -= Time.deltaTime;
            if (_onFireMessageTimer <= 0.0001f)
            {
                _onFireMessageTimer = 0;
                OnFireMessage.SetVisible(false);
            }
            else
            {
                OnFireMessage.SetAlpha(_onFireMessageTimer);
            }
        }
        if (FloodingMessage.gameObject.activeSelf)
        {
            _floodingMessageTimer -= Time.deltaTime;
            if (_floodingMessageTimer <= 0.0001f)
            {
                _floodingMessageTimer = 0;
                FloodingMessage.SetVisible(false);
            }
            else
            {
                FloodingMessage.SetAlpha(_floodingMessageTimer);
            }
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
