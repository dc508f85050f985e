/*
 * Plays the tutorial as nested lists: level entries hold paragraphs, and each paragraph holds a
 * PlayList of GuideBase steps. The position is _nowParagraphList plus the indices _nowParagraph
 * and _nowGuide; both at -1 means no tutorial is running. Each step calls back GoNextGuide, or its
 * NoProgressUpdate variant, when it ends. Running off a paragraph records the player's progress
 * number (and sends it, in the normal variant) and moves on; running off the last paragraph ends
 * play. CheckAndStartGuideByProgress maps saved progress back to a paragraph to resume.
 */
using System;
using System.Collections.Generic;
using NFLCfg;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
[Serializable]

public class GuidePlayManager : MonoBehaviour
{
    //每個等級的指引段落
    [Serializable]
    public class LvGuide
    {
        public int Lv;
        public List<GuideParagraph> ParagraphList = new List<GuideParagraph>();
    }

    //指引段落
    [Serializable]
    public class GuideParagraph
    {
        //階段包含的導引類
        public List<GuideBase> PlayList = new List<GuideBase>();
    }

    // 遊戲內的所有指引階段列表
    public List<LvGuide> LvGuideList;

    [SerializeField]
    public ReturnGuide SpecialGuide;

    public GameObject BackgroundObj;

    public RectTransform PressFinger;

    public GameObject OfficerCommentUI;

    public Text OfficerCommentText;
    /// <summary>
    /// 現在指引段落
    /// </summary>
    private List<GuideParagraph> _nowParagraphList;

    /// <summary>
    /// 現在導引的項目
    /// </summary>
    private int _nowGuide = -1;

    /// <summary>
    /// 現在要運作中的指引段落
    /// </summary>
    private int _nowParagraph = -1;

    //progress偏移量
    private int _progressOffset = 2;

    #region public function
    //開始指引
    public virtual void StartGuide(int lv)
    {
        _initialize();//初始化
        // If no entry has Lv equal to lv, _nowParagraphList keeps whatever it held before; when
        // that is the empty list from Awake, _startPlay ends play at once.
        for (int i = 0; i < LvGuideList.Count; i++)
        {
            if (LvGuideList[i].Lv == lv)
            {
                _nowParagraphList = LvGuideList[i].ParagraphList;//目前指引者的劇情選項根據等級
                break;
            }
        }

        _startPlay();
    }

    //當前是否在指引
    public virtual bool IsInGuide()
    {
        if (_nowGuide == -1 && _nowParagraph == -1)//表示指引不在進行中
        {
            return false;
        }

        return true;
    }

    //依照進度開始指引
    public bool CheckAndStartGuideByProgress()
    {
        //依照progress找出要指引的地方
        int index = 0;
        // index counts paragraphs passed until it reaches progress minus the offset. Example:
        // progress 4 gives a target of 2. With Lv 1 holding two paragraphs and the player at level
        // 2, both Lv 1 paragraphs raise index to 2, and paragraph 0 of Lv 2 starts. Once the
        // target is reached in a level below the player's, index stops growing and the remaining
        // lower paragraphs are passed over.
        for (int i = 0; i < LvGuideList.Count; i++)
        {
            // The scan stops at the first entry above the player's level, so entries listed after
            // it are never considered.
            if (LvGuideList[i].Lv > Wars_Values.p_data.p_level)//高於玩家的等級的話 表示不需指引
            {
                break;
            }

            for (int j = 0; j < LvGuideList[i].ParagraphList.Count; j++)
            {
                if (index >= Wars_Values.p_data.progress - _progressOffset)
                {
                    if (LvGuideList[i].Lv == Wars_Values.p_data.p_level)//若段落等於目前玩家階級
                    {
                        _initialize();
                        _nowParagraphList = LvGuideList[i].ParagraphList;
                        GoSpecificParagraph(j);
                        return true;
                    }
                }
                else
                {
                    index++;
                }
            }
        }
        // 檢查關卡是否解鎖(WarPanel) 若已經指引完畢那就代表關卡SHOW出來了
        if (UIManager.ins.GetCompByName<MainMenuPanel>("MainMenuPanel").gameObject.activeInHierarchy == true)
        {
            UIManager.ins.GetCompByName<LvLimitPanel>("LvLimitPanel").StartWarGuide();
        }

        return false;
    }

    //前往下一階段指引
    public virtual void GoNextGuide()
    {
        //切換指引目標
        _nowGuide++;
        // Running past the last step moves to the next paragraph, and GoNextParagraph then resets
        // _nowGuide to 0.
        if (_nowGuide >= _nowParagraphList[_nowParagraph].PlayList.Count)
        {
            _nowGuide = -1;
            GoNextParagraph();
        }
        else
        {
            _startPlay();
        }
    }

    //前往下一階段指引段落
    public virtual void GoNextParagraph()
    {
        // The progress number is computed for the paragraph just finished, before _nowParagraph is
        // incremented; only a changed value is stored, sent and reported.
        int progressVal = _getProgressNumber(_nowParagraphList[_nowParagraph]);
        if (Wars_Values.p_data.progress != progressVal)
        {
            Wars_Values.p_data.progress = progressVal;
            _updateServerProgress();
            GameAnalysticsHandler._ins.SetPlayerMissionEnd((GameAnalysticsHandler.NewbieGuideEnum)Wars_Values.p_data.progress);
        }
        //更新進度
        //切換指引段落
        _nowParagraph++;
        _nowGuide = 0;

        //如果後面沒有指引段落就離開指引
        if (_nowParagraph >= _nowParagraphList.Count)
        {
            _endPlay();
            return;
        }

        _startPlay();

    }

    //前往下一階段指引
    public virtual void GoNextGuideNoProgressUpdate()
    {
        //切換指引目標
        _nowGuide++;
        if (_nowGuide >= _nowParagraphList[_nowParagraph].PlayList.Count)
        {
            _nowGuide = -1;
            GoNextParagraphNoProgressUpdate();
        }
        else
        {
            _startPlay();
        }
    }

    //前往下一階段指引段落
    public virtual void GoNextParagraphNoProgressUpdate()
    {
        // Same as GoNextParagraph, except that the new progress is only stored locally and
        // reported, not sent to the server.
        int progressVal = _getProgressNumber(_nowParagraphList[_nowParagraph]);
        if (Wars_Values.p_data.progress != progressVal)
        {
            Wars_Values.p_data.progress = progressVal;
            GameAnalysticsHandler._ins.SetPlayerMissionEnd((GameAnalysticsHandler.NewbieGuideEnum)Wars_Values.p_data.progress);
        }
        //更新進度
        //切換指引段落
        _nowParagraph++;
        _nowGuide = 0;

        //如果後面沒有指引段落就離開指引
        if (_nowParagraph >= _nowParagraphList.Count)
        {
            _endPlay();
            return;
        }

        _startPlay();

    }

    //從指定段落開始執行
    public void GoSpecificParagraph(int index)
    {
        _nowParagraph = index;
        _nowGuide = 0;
        _startPlay();
    }

    //從指定引導項目開始執行
    public void GoSpecificGuide(int guideIndex)
    {
        // Unlike GoNextGuide, the index is set directly rather than incremented; an index past the
        // end advances to the next paragraph with a progress update.
        _nowGuide = guideIndex;
        if (_nowGuide >= _nowParagraphList[_nowParagraph].PlayList.Count)
        {
            _nowGuide = -1;
            GoNextParagraph();
        }
        else
        {
            _startPlay();
        }
    }

    public void SpecialPlay()
    {
        // Should Guid In This Scene
        if (!UIManager.ins.GetCompByName<MainMenuPanel>("MainMenuPanel").gameObject.activeSelf && SpecialGuide != null)
        {
            SpecialGuide.StartGuide(this);
        }
        else
        {
            GoNextGuide();
        }
    }

    protected void _closePopNoticeUI()
    {
        PopNoticePanel popNotice = UIManager.ins.GetCompByName<PopNoticePanel>("PopNoticePanel");
        if (popNotice != null && popNotice.gameObject.activeInHierarchy)
        {
            popNotice.ShowPopNotice(false);
        }
    }
    #endregion public function

    #region private function
    private void _initialize()
    {
        _nowGuide = 0;
        _nowParagraph = 0;
    }

    private void _updateServerProgress() // Network
    {
        try
        {
            MsgClass.Req_UpdatePlayerProgress data = new MsgClass.Req_UpdatePlayerProgress();
            data.targetProgress = Wars_Values.p_data.progress;
            NetManager.Send(data, CToSEventCode.PlayerUpdateProgress_2004, null);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    private void _startGuideWithParagraph(int lv, int paragraph)
    {
        _initialize();
        for (int i = 0; i < LvGuideList.Count; i++)
        {
            if (LvGuideList[i].Lv == lv)
            {
                _nowParagraphList = LvGuideList[i].ParagraphList;
                break;
            }
        }

        GoSpecificParagraph(paragraph);
    }

    // progress ++
    private int _getProgressNumber(GuideParagraph paragraph)
    {
        // Counts paragraphs across all levels in list order, starting at 1, and adds
        // _progressOffset. Example: the second paragraph of the first level gives 2 + 2 = 4. A
        // paragraph not found by reference yields the total paragraph count plus the offset.
        int count = 0;
        for (int i = 0; i < LvGuideList.Count; i++)
        {
            for (int j = 0; j < LvGuideList[i].ParagraphList.Count; j++)
            {
                count++;
                if (LvGuideList[i].ParagraphList[j] == paragraph)
                {
                    return count + _progressOffset;
                }
            }
        }
        return count + _progressOffset;
    }

    private void _startPlay()
    {
        // Past the end (a level without a tutorial, or too large an index for GoSpecificParagraph)
        // nothing runs, so the tutorial ends.
        if (_nowParagraph >= _nowParagraphList.Count)
        {
            _endPlay();
            return;
        }

        // Close Current PopNoticeUI
        _closePopNoticeUI();
        //PlayerPrefs 主要是用來儲存簡單的設定和玩家數據(數字(int)/文字(string)/浮點數(float)）
        //HasKey()方法來檢查某個鍵是否已經存在於 PlayerPrefs 的鍵值對集合中。
        if (PlayerPrefs.HasKey("NFLPlayingGuideLv"))
        {
            PlayerPrefs.DeleteKey("NFLPlayingGuideLv");
        }

        if (PlayerPrefs.HasKey("NFLFinishedGuideParagraph"))//檢查是否存有指引完的东西
        {
            PlayerPrefs.DeleteKey("NFLFinishedGuideParagraph");//如果有已指引過的東西則刪除
        }

        UIManager.ins.SetUIVisible<PopNoticePanel>("PopNoticePanel", false);

        // A step that ends at once, such as one with no comment and no TargetButton, calls back
        // into GoNextGuide before this call returns. Chains of such steps therefore run
        // recursively within one frame.
        _nowParagraphList[_nowParagraph].PlayList[_nowGuide].StartGuide(this);
    }

    // 結束整個指引
    private void _endPlay()
    {
        _nowGuide = -1;
        _nowParagraph = -1;
    }
    #endregion private function
    #region unity function

	// Use this for initialization
    private void Awake()
    {
        if (BackgroundObj != null)
        {
            Singleton<HighLightEffectWidget>.Instance.Background = BackgroundObj;
        }

        if (PressFinger != null)
        {
            Singleton<HighLightEffectWidget>.Instance.PressFinger = PressFinger;
        }

        // Gives _startPlay an empty list to test against when no level entry has been chosen yet.
        if (_nowParagraphList == null)
        {
            _nowParagraphList = new List<GuideParagraph>();
        }
    }
    // Use this for initialization
    void Start () 
    {
    }
	
	void OnDestroy()
    {
        Singleton<HighLightEffectWidget>.Instance.Background = null;
        Singleton<HighLightEffectWidget>.Instance.PressFinger = null;
    }

	// Update is called once per frame
	void Update () 
    {
	
	}

    void LateUpdate()
    {

    }
    #endregion unity function
}
