/*
 * Lets the player choose material officer cards for an upgrade. The caller runs Reset, then
 * SetOfficerAndGetOfficerMaterialCount to gather owned candidates and the config list of officer
 * kinds that qualify, then SetAllIcon to draw either selectable owned cards or, when there are
 * none, a reference grid built from config. Clicks toggle a card's server ID in the selection, up
 * to _requireNumber, refuse cards that sit on a dock, and tell IDCardPanel whether the count is
 * met. The lists are only emptied by Reset, so skipping it before a new setup adds duplicates.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using NFLCfg;

public class SelectMaterialPanel : MonoBehaviour
{
	/// <summary>
	/// Keys into Wars_Values.stringsDic; TitleMsg has the required count substituted in.
	/// </summary>
	public const int ConfirmMsg	                 = 34;
    public const int TitleMsg                    = 2270;
    public const int InUseMsg                    = 2273;
    public const int UsableMsg                   = 2278;
    public const int NoMaterialMsg               = 2279;


	public GameObject SelectUIGroup				 = null;
    public GameObject NoCardUIGroup              = null;
	public Text TitleText						 = null;
	public Text ConfirmText		 				 = null;
    public Text UsableText                       = null;
    public Text NoMaterialText                   = null;
	public OfficerIcon IconProtoType			 = null;
    public Transform   QualifiedIconParent       = null;
	public GameObject CloseBtn					 = null;
	public GameObject ConfirmBtn				 = null;
    public GameObject BlackBG                    = null;

    /// <summary>
    /// The exact number of cards needed; selection stops growing once it is reached.
    /// </summary>
    private int _requireNumber                               = 0;

    /// <summary>
    /// Icon pools that grow when more are needed and are never shrunk: _iconList holds selectable
    /// owned cards, and _qualifiedIconList holds the reference icons shown when there are none.
    /// </summary>
    private List<OfficerIcon> _iconList                      = new List<OfficerIcon>();
    private List<OfficerIcon> _qualifiedIconList                     = new List<OfficerIcon>();

    /// <summary>
    /// Owned candidates split into same-officer cards and trainee cards of the required rank, plus
    /// the config officer data of every qualifying kind.
    /// </summary>
    private List<WarsOfficerInfo> _sameOfficerList         = new List<WarsOfficerInfo>();
    private List<WarsOfficerInfo> _universalOfficerList      = new List<WarsOfficerInfo>();
    private List<WarsOfficerInfo> _qualifiedOfficerList      = new List<WarsOfficerInfo>();
    /// <summary>
    /// Server IDs currently selected; the property returns this same list, so callers see later
    /// changes.
    /// </summary>
    private List<int> _selectedCardServerID                  = new List<int>();

    public List<int> SelectedCardServerID
    {
        get { return _selectedCardServerID; }
    }

	public void Init()
	{
    }
	/// <summary>
	/// Showing the panel runs Init, which is empty; selection and lists survive hiding until Reset.
	/// </summary>
	public void SetVisible (bool isVisible)
	{
        this.gameObject.SetActive(isVisible);
        if (isVisible)
            Init();
    }
    /// <summary>
    /// Clears the candidate lists, the selection and the count; pooled icons stay and are refilled
    /// by SetAllIcon.
    /// </summary>
    public void Reset()
    {
        _sameOfficerList.Clear();
        _universalOfficerList.Clear();
        _selectedCardServerID.Clear();
        _qualifiedOfficerList.Clear();
        _requireNumber = 0;
    }

    /// <summary>
    /// Owned cards other than the one being upgraded qualify if they are the same officer or a
    /// trainee of the given rank. A trainee card with the same officer ID is added to both lists
    /// and shows twice.
    /// </summary>
    public int SetOfficerAndGetOfficerMaterialCount(int officerID, int rank, 
                                                    int upgradeCardServerID, int requireNum)
    {
        foreach (var it in Wars_Values.p_data.OfficerDic)
        {
            if (it.Value.ID == officerID)
            {
                if (it.Value.ServerID != upgradeCardServerID)
                {
                    _sameOfficerList.Add(it.Value);
                }
            }
            if (it.Value.Job == PHSDB.OfficerData.PositionType.Trainee)
            {
                if (it.Value.Rank == rank && it.Value.ServerID != upgradeCardServerID)
                {
                    _universalOfficerList.Add(it.Value);
                }
            }
        }
        // Config entries are matched the same way as owned cards: one with the officer ID is
        // added, and one that is also a trainee of the rank is added a second time.
        var officerCfg = Singleton<NFLCfg.CfgMgr>.Instance.GetUniqueDic<NFLCfg.WarsOfficerCfg>(NFLCfg.CfgType.WarsOfficer);
        foreach (var it in officerCfg)
        {
            if (it.Value.ID == officerID)
            {
                _qualifiedOfficerList.Add(it.Value.OfficerData);
            }
            if (it.Value.OfficerData.Job == PHSDB.OfficerData.PositionType.Trainee)
            {
                if (it.Value.OfficerData.Rank == rank)
                {
                    _qualifiedOfficerList.Add(it.Value.OfficerData);
                }
            }
        }
        // Example: requireNum 3 puts "3" into the title text. The return value counts owned
        // candidates, including trainee duplicates; zero makes SetAllIcon show the no-card view.
        _requireNumber = requireNum;
        TitleText.text = GamePlayUtility.StringReplaceString(TitleMsg, new string[] { _requireNumber.ToString() });
        return _sameOfficerList.Count + _universalOfficerList.Count;
    }

    public void SetAllIcon()
    {
        // With no owned candidates the reference grid is shown instead of the selectable list.
        if (_sameOfficerList.Count + _universalOfficerList.Count <= 0)
        {
            SelectUIGroup.SetActive(false);
            NoCardUIGroup.SetActive(true);
            var iconListSize = _qualifiedIconList.Count;
            var cardListSize = _qualifiedOfficerList.Count;
            // Only the shortfall is created: 4 pooled icons and 6 kinds make 2 more. A failed
            // creation is logged and stops growth.
            if (iconListSize < cardListSize)
            {
                for (int i = 0; i < cardListSize - iconListSize; i++)
                {
                    _qualifiedIconList.Add(Instantiate(IconProtoType).GetComponent<OfficerIcon>());
                    if (_qualifiedIconList[_qualifiedIconList.Count - 1] == null)
                    {
                        _qualifiedIconList.RemoveAt(_qualifiedIconList.Count - 1);
                        Debug.LogError("Can not create icon!! script: SelectMaterialPanel_NoCardUIGroup");
                        break;
                    }
                    _qualifiedIconList[_qualifiedIconList.Count - 1].gameObject.transform.SetParent(QualifiedIconParent);
                    _qualifiedIconList[_qualifiedIconList.Count - 1].gameObject.transform.localScale = IconProtoType.transform.localScale;
                }
            }
            for (int i = 0; i < _qualifiedIconList.Count; i++)
            {
                if (i < _qualifiedOfficerList.Count)
                {
                    _qualifiedIconList[i].gameObject.SetActive(true);
                    var data = new WarsOfficerInfo();
                    // Each reference icon gets a display-only officer built from the config ID,
                    // with selection off and the level text hidden.
                    data.SetItem(_qualifiedOfficerList[i].ID, -1, 1, 0, 0, 10, -1, -1, 0, -1);
                    _qualifiedIconList[i].SetItem(data);
                    _qualifiedIconList[i].SetSelectedEffect(false);
                    _qualifiedIconList[i].HideLvString();
                }
                else
                {
                    _qualifiedIconList[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            SelectUIGroup.SetActive(true);
            NoCardUIGroup.SetActive(false);

            var iconListSize = _iconList.Count;
            var cardListSize = _sameOfficerList.Count + _universalOfficerList.Count;
            if (iconListSize < cardListSize)
            {
                for (int i = 0; i < cardListSize - iconListSize; i++)
                {
                    _iconList.Add(Instantiate(IconProtoType).GetComponent<OfficerIcon>());
                    if (_iconList[_iconList.Count - 1] == null)
                    {
                        _iconList.RemoveAt(_iconList.Count - 1);
                        Debug.LogError("Can not create icon!! script: SelectMaterialPanel_SelectUIGroup");
                        break;
                    }
                    // Only selectable icons get the click callback; reference icons are never
                    // wired.
                    _iconList[_iconList.Count - 1].RegistClickCallback(_onSelectOfficerMaterialIcon);
                    _iconList[_iconList.Count - 1].gameObject.transform.SetParent(IconProtoType.transform.parent);
                    _iconList[_iconList.Count - 1].gameObject.transform.localScale = IconProtoType.transform.localScale;
                }
            }

            // Every pooled icon is hidden first, so leftovers from a longer earlier list do not
            // show.
            for (int i = 0; i < _iconList.Count; i++)
            {
                _iconList[i].gameObject.SetActive(false);
            }

            // k indexes the pool across both lists: same-officer cards take the first positions
            // and trainee cards follow. Highlights are restored from _selectedCardServerID, so a
            // redraw keeps earlier picks.
            int k = 0;
            for (int i = 0; i < _sameOfficerList.Count; i++)
            {
                _iconList[k].SetItem(_sameOfficerList[i]);
                if (_selectedCardServerID.Contains(_sameOfficerList[i].ServerID))
                {
                    _iconList[k].SetSelectedEffect(true);
                }
                else
                {
                    _iconList[k].SetSelectedEffect(false);
                }
                k++;
            }

            for (int i = 0; i < _universalOfficerList.Count; i++)
            {
                _iconList[k].SetItem(_universalOfficerList[i]);
                if (_selectedCardServerID.Contains(_universalOfficerList[i].ServerID))
                {
                    _iconList[k].SetSelectedEffect(true);
                }
                else
                {
                    _iconList[k].SetSelectedEffect(false);
                }
                k++;
            }
        }
    }

    /// <summary>
    /// True only when the selection count equals the requirement exactly.
    /// </summary>
    public bool IsSelectEnough()
    {
        return _selectedCardServerID.Count == _requireNumber ? true : false;
    }

    
    #region --NetworkEvents--
    private void _addNetworkEvent()
    {
    }
    private void _removeNetworkEvent()
    {
    }
    #endregion

    #region --AppEvents--
    private void _addDelegate ()
	{
		// Close, confirm and the background all just hide the panel; the selection is kept for the
		// caller.
		UGUIListener.Get(CloseBtn).onClick = _onClose;
		UGUIListener.Get(ConfirmBtn).onClick = _onClose;
        UGUIListener.Get(BlackBG).onClick    = _onClose;
	}
	private void _removeDelegate ()
	{
		UGUIListener.Get(CloseBtn).onClick = null;
		UGUIListener.Get(ConfirmBtn).onClick = null;
        UGUIListener.Get(BlackBG).onClick = null;
    }
    #endregion
    

    /// <summary>
    /// A card on a dock (GetDockID &gt;= 0) shows InUseMsg and changes nothing. A selected card is
    /// deselected. An unselected card is added only while the count is below the requirement.
    /// Example: requirement 2 with 2 already chosen ignores a new card, but IDCardPanel is still
    /// told true.
    /// </summary>
    private void _onSelectOfficerMaterialIcon(OfficerIcon icon)
    {
        if (icon.GetDockID() >= 0)
        {
            MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(InUseMsg);
            return;
        }
        if (_selectedCardServerID.Contains(icon.GetServerID()))
        {
            _selectedCardServerID.Remove(icon.GetServerID());
            icon.SetSelectedEffect(false);
        }
        else if (_selectedCardServerID.Count < _requireNumber)
        {
            _selectedCardServerID.Add(icon.GetServerID());
            icon.SetSelectedEffect(true);
        }
        var IDCard = UIManager.ins.GetCompByName<IDCardPanel>("IDCardPanel");
        if (IDCard != null)
        {
            IDCard.UpdateSelectOfficerMaterialStatus(_selectedCardServerID.Count == _requireNumber ? true : false);
        }
    }


	/// <summary>
	/// Only hides the panel.
	/// </summary>
	private void _onClose (GameObject obj)
	{
		SetVisible(false);
	}


	/// <summary>
	/// Labels come from stringsDic; a missing key leaves them null. The network hooks are empty,
	/// and click handlers are added here and removed in OnDestroy.
	/// </summary>
	private void Awake()
	{
		string msg;
		Wars_Values.stringsDic.TryGetValue(ConfirmMsg, out msg);
        ConfirmText.text = msg;
        Wars_Values.stringsDic.TryGetValue(UsableMsg, out msg);
        UsableText.text = msg;
        Wars_Values.stringsDic.TryGetValue(NoMaterialMsg, out msg);
        NoMaterialText.text = msg;

        _addNetworkEvent();
        _addDelegate();
	}

	private void OnDestroy()
	{
		_removeDelegate();
        _removeNetworkEvent();
	}
}
