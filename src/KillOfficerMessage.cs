/*
 * Shows officer-kill icons that fade out after 3 seconds. Each shown slot is a clone of
 * MessagePrototype, or one reused from _messageQueue, and goes into _messageList with a matching
 * timer in _timerList. Update fades each slot by its seconds left, then hides it and moves it back
 * to the queue for reuse. Kill text is passed on to KillMessage.Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class KillOfficerMessage : MonoBehaviour
{
    public KillOfficerMessageSlot MessagePrototype;
    private const float _showTime = 3f;
    /// <summary>
    /// _messageList and _timerList are parallel lists: the same index always refers to the same
    /// slot, so entries are added and removed together.
    /// </summary>
    List<KillOfficerMessageSlot> _messageList = new List<KillOfficerMessageSlot>();
    List<float> _timerList = new List<float>();
    List<int> _removeList = new List<int>();
    Queue<KillOfficerMessageSlot> _messageQueue = new Queue<KillOfficerMessageSlot>();
    public static KillOfficerMessage Instance = null;
    public const int YouKillMsg = 2223;

    public void SetKillOfficerMsg(string shooterName, string targetName, int msgID, KillMessage.CampType type)
    {
        // Needs KillMessage.Instance to exist; this method only passes the call on.
        KillMessage.Instance.SetKillMsg(shooterName, targetName, msgID,  type);
    }

    public void SetKillOfficerIcon(NFLCfg.WarsOfficerInfo info)
    {
        KillOfficerMessageSlot message = null;
        //首先从消息队列里看看有没有对应的消息
        if (_messageQueue.Count > 0)
        {
            //有消息
            message = _messageQueue.Dequeue();
            // Reused slots were moved one level up when they expired, so they are put back under
            // the prototype's parent here.
            message.transform.SetParent(MessagePrototype.transform.parent);
        }
        //如果没有消息,那就实例化一个新的消息
        else
        {
            message = GameObject.Instantiate<KillOfficerMessageSlot>(MessagePrototype)
                .GetComponent<KillOfficerMessageSlot>();
            message.transform.SetParent(MessagePrototype.transform.parent);
            // Gives the clone the prototype's scale after reparenting.
            message.gameObject.transform.localScale = MessagePrototype.transform.localScale;
        }
        message.SetIcon(info);

        message.gameObject.SetActive(true);
        _messageList.Add(message);
        _timerList.Add(_showTime);
    }

    void Awake()
    {
        Instance = this;
    }
    void Update()
    {
        if (_timerList.Count > 0)
        {
            // Goes backward so that RemoveAt does not shift the entries not yet checked.
            for (int i = _timerList.Count - 1; i >= 0; --i)
            {
                _timerList[i] -= Time.deltaTime;
                if (_timerList[i] <= 0.0001f)
                {
                    // Expired slots go up one level in the hierarchy, are hidden and go back to
                    // _messageQueue.
                    _messageList[i].transform.SetParent(MessagePrototype.transform.parent.parent);
                    _messageQueue.Enqueue(_messageList[i]);
                    _messageList[i].gameObject.SetActive(false);
                    _timerList.RemoveAt(i);
                    _messageList.RemoveAt(i);
                }
                else
                {
                    // The seconds left are used as alpha, so the icon fades out during its last
                    // second.
                    _messageList[i].SetAlpha(_timerList[i]);
                }
            }
        }

    }

    void OnDestroy()
    {
        Instance = null;
    }
}
