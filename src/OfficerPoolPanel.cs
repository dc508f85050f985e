/*
 * Unity panel that shows either what a draw pool can give or what a draw just gave, as a grid of
 * officer icons followed by item icons. SetVisible(true) re-applies the current ShowType, which
 * sets the title, the grid height and whether the bottom bar shows. The two SetPoolIconInfo
 * overloads fill shared data lists from pool config or from a server goods list, grow a reusable
 * set of icon instances, hide them all, then fill and order the ones needed. The Again button
 * compares held draw tickets with the stored again config and either sends a draw request or shows
 * a warning and a buy dialog. SetAgainData must run before Again can be pressed, because _onAgain
 * reads _againData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NFLCfg;

public class OfficerPoolPanel : MonoBehaviour {
	public enum ShowType
	{
		Pool,
		DrawResult
	}

	/// <summary>
	/// These values are cast to and from WarsDrawCfg.DrawType and used as DrawInfoDic keys, so
	/// Normal must stay 1 and Premium 2.
	/// </summary>
	public enum AgainType
	{
		Normal = 1,
		Premium,
	}

	/// <summary>
	/// IDs into Wars_Values.stringsDic, or message IDs passed to ErrorMessage and
	/// StringReplaceString.
	/// </summary>
	public const int ConfirmMsg = 34;
	public const int PoolDetailMsg = 2256;
	public const int DrawCardGetMsg = 2257;
	public const int AgainMsg = 2258;
	public const int FullMsg = 2260;
	public const int NormalPaperWarningMsg = 2261;
	public const int PremiumPaperWarningMsg = 2262;

	public Text ConfirmText;
	public Text TitleText;
	public Text AgainText;
	public Text CostText;
	public OfficerIcon OfficerIconProtoType;
	public AttachmentIcon ItemIconProtoType;
	public GameObject NormalMoney;
	public GameObject PremiumMoney;
	public GameObject BlackBG;
	public GameObject CloseBtn;
	public GameObject ConfirmBtn;
	public GameObject AgainBtn;
	public GameObject BottomUI;
	public GameObject GridPanel;

	/// <summary>
	/// Scratch value for the grid's new sizeDelta: x is copied from the current size and only y
	/// changes.
	/// </summary>
	private Vector2 _tempVec2;
	/// <summary>
	/// The draw config that the Again button repeats. Hiding the panel clears it.
	/// </summary>
	private WarsDrawCfg _againData;
	private ShowType _nowType;
	private bool _isBagFull;
	/// <summary>
	/// The smaller grid height is used while BottomUI is shown for draw results. The larger one is
	/// used in pool view, where BottomUI is hidden.
	/// </summary>
	private float _gridSize_s = 300.1f;
	private float _gridSize_b = 390.7f;
	/// <summary>
	/// Icon instances are kept between calls and only ever added. Surplus ones are hidden rather
	/// than destroyed.
	/// </summary>
	private List<OfficerIcon> _officerIconList = new List<OfficerIcon>();
	private List<AttachmentIcon> _itemIconList = new List<AttachmentIcon>();
	/// <summary>
	/// Rebuilt by each SetPoolIconInfo call. _officerIconClickCallback also searches
	/// _poolOfficerList to find the clicked officer.
	/// </summary>
	private List<WarsOfficerInfo> _poolOfficerList = new List<WarsOfficerInfo>();
	private List<int> _poolItemList = new List<int>();
	/// <summary>
	/// -1 means no pool is on display, so the next pool-ID call always rebuilds.
	/// </summary>
	private int _nowPoolID = -1;

	/// <summary>
	/// Store goods IDs that _showBuyPaperUI looks up in WarsStore config when tickets run short.
	/// </summary>
	public int NormalPaperGoodsID = 1306;
	public int PremiumPaperGoodsID = 1307;

	/// <summary>
	/// Clears the bag-full flag, so SetBagFull must be called after SetVisible(true) or the flag is
	/// lost.
	/// </summary>
	public void Init()
	{
		SetShowType(_nowType);
		_isBagFull = false;
	}

	public void SetVisible(bool isVisible)
	{
		gameObject.SetActive(isVisible);
		if (isVisible)
			Init();
		else
			_againData = null;
	}

	public void Reset()
	{
	}

	/// <summary>
	/// Select the ShowType with this before showing the panel, because Init re-applies whatever
	/// _nowType holds.
	/// </summary>
	public void SetShowType(ShowType type)
	{
		_nowType = type;

		switch (_nowType)
		{
			case ShowType.Pool:
			{
				string tempStr = "";
				Wars_Values.stringsDic.TryGetValue(PoolDetailMsg, out tempStr);
				TitleText.text = tempStr;

				RectTransform rectTransform = GridPanel.transform as RectTransform;
				_tempVec2.x = rectTransform.sizeDelta.x;
				_tempVec2.y = _gridSize_b;
				rectTransform.sizeDelta = _tempVec2;
				BottomUI.SetActive(false);
			}
			break;
			case ShowType.DrawResult:
			{
				string tempStr = "";
				Wars_Values.stringsDic.TryGetValue(DrawCardGetMsg, out tempStr);
				TitleText.text = tempStr;

				RectTransform rectTransform = GridPanel.transform as RectTransform;
				_tempVec2.x = rectTransform.sizeDelta.x;
				_tempVec2.y = _gridSize_s;
				rectTransform.sizeDelta = _tempVec2;
				BottomUI.SetActive(true);
			}
			break;
		}

	}

	/// <summary>
	/// Kept until the panel closes. _onClose then shows the full-bag message once and clears the
	/// flag.
	/// </summary>
	public void SetBagFull(bool isBagFull)
	{
		_isBagFull = isBagFull;
	}

	/// <summary>
	/// A DrawType other than 1 or 2 leaves both money icons as they were, but the cost and the
	/// again text are still updated.
	/// </summary>
	public void SetAgainData(WarsDrawCfg drawData)
	{
		_againData = drawData;
		switch ((AgainType)drawData.DrawType)
		{
			case AgainType.Normal:
			{
				NormalMoney.SetActive(true);
				PremiumMoney.SetActive(false);
			}
			break;
			case AgainType.Premium:
			{
				PremiumMoney.SetActive(true);
				NormalMoney.SetActive(false);
			}
			break;
		}

		CostText.text = drawData.CostNum.ToString();
		// The AgainMsg template with the draw count put into it.
		AgainText.text = GamePlayUtility.StringReplaceString(AgainMsg, drawData.DrawCount.ToString());
	}

	/// <summary>
	/// Set pool officer and item info
	/// </summary>
	public void SetPoolIconInfo(int poolID)
	{
		// Repeated calls with the same pool skip the rebuild.
		if (_nowPoolID.Equals(poolID))
			return;
		// Remember the pool before rebuilding, so a repeat call with the same ID returns at once.
		_nowPoolID = poolID;

		_poolOfficerList.Clear();
		_poolItemList.Clear();

		// A pool's config can list the same goods more than once. Officers are deduplicated by ID
		// and items by goods ID, and entries of any other type are skipped.
		List<WarsRandomPackageGoodsCfg> packageInfo = CfgMgr.Instance.GetFromMultipleDic<WarsRandomPackageGoodsCfg>(CfgType.WarsRandomPackageGoods, poolID);
		for(int i = 0; i < packageInfo.Count; ++i)
		{
			switch (packageInfo[i].Type)
			{
				case GoodsType.OFFICER:
				{
					WarsOfficerInfo officer = new WarsOfficerInfo();
					officer.SetItem(packageInfo[i].GoodsID, -1, 1, 0, 0, 10, -1, -1, 0, -1);

					// Only officers whose ID is positive after SetItem are shown.
					if(officer.ID > 0 && _poolOfficerList.Find((x) => x.ID == officer.ID) == null)
						_poolOfficerList.Add(officer);
				}
				break;
				case GoodsType.ITEM:
				{
					if(!_poolItemList.Contains(packageInfo[i].GoodsID))
						_poolItemList.Add(packageInfo[i].GoodsID);
				}
				break;
			}
		}

		// Create new icon
		if(_officerIconList.Count < _poolOfficerList.Count)
		{
			// Each new icon takes the prototype's parent and scale so it joins the same layout.
			// Officer icons also get the click handler.
			for(int i = _officerIconList.Count; i < _poolOfficerList.Count; ++i)
			{
				var icon = Instantiate(OfficerIconProtoType).GetComponent<OfficerIcon>();
				if (icon == null)
				{
					Debug.LogError("Can not create icon!! script: OfficerPoolPanel");
					break;
				}

				icon.gameObject.transform.SetParent(OfficerIconProtoType.transform.parent);
				icon.gameObject.transform.localScale = OfficerIconProtoType.transform.localScale;
				icon.RegistClickCallback(_officerIconClickCallback);
				_officerIconList.Add(icon);
			}
		}

		if(_itemIconList.Count < _poolItemList.Count)
		{
			for(int i = _itemIconList.Count; i < _poolItemList.Count; ++i)
			{
				_itemIconList.Add(Instantiate(ItemIconProtoType).GetComponent<AttachmentIcon>());
				if (_itemIconList[_itemIconList.Count - 1] == null)
				{
					_itemIconList.RemoveAt(_itemIconList.Count - 1);
					Debug.LogError("Can not create icon!! script: OfficerPoolPanel");
					break;
				}

				_itemIconList[_itemIconList.Count - 1].gameObject.transform.SetParent(ItemIconProtoType.transform.parent);
				_itemIconList[_itemIconList.Count - 1].gameObject.transform.localScale = ItemIconProtoType.transform.localScale;
			}
		}

		// close all of icons first
		for(int i = 0; i < _officerIconList.Count; ++i)
		{
			// Hide every pooled icon, so icons left over from a longer earlier list stay hidden.
			_officerIconList[i].gameObject.SetActive(false);
		}

		for(int i = 0; i < _itemIconList.Count; ++i)
		{
			_itemIconList[i].gameObject.SetActive(false);
		}

		// iconIndex carries across both loops, so officers come first in sibling order, then
		// items. For example, 2 officers and 3 items take indices 0–1 and 2–4.
		int iconIndex = 0;

		for (int i = 0; i < _poolOfficerList.Count; ++i)
		{
			_officerIconList[i].SetItem(_poolOfficerList[i]);
			_officerIconList[i].transform.SetSiblingIndex(iconIndex);
			iconIndex++;
		}

		for (int i = 0; i < _poolItemList.Count; ++i)
		{
			// Pool view passes an empty count text.
			_itemIconList[i].SetItemInfo(_poolItemList[i], GoodsType.ITEM, string.Empty);
			_itemIconList[i].transform.SetSiblingIndex(iconIndex);
			iconIndex++;
		}
	}

	/// <summary>
	/// Draw-result overload: it fills the same lists and icons as the pool overload, but from the
	/// server's goods list, and shows each item's count.
	/// </summary>
	public void SetPoolIconInfo(List<MsgClass.GoodsInfo> list)
	{
		// Unlike the pool overload, draw results keep duplicates, since every entry is one thing
		// the player got. The icons no longer show a pool.
		_nowPoolID = -1;
		// Clearing the pool ID here makes a later pool-ID call rebuild even if it names the pool
		// shown before.
		_poolOfficerList.Clear();
		_poolItemList.Clear();

		for (int i = 0; i < list.Count; ++i)
		{
			switch ((GoodsType)list[i].goodsType)
			{
				case GoodsType.OFFICER:
				{
					WarsOfficerInfo officer = new WarsOfficerInfo();
					officer.SetItem(list[i].goodsID, -1, 1, 0, 0, 10, -1, -1, 0, -1);
					if (officer.ID > 0)
						_poolOfficerList.Add(officer);
				}
				break;
				case GoodsType.ITEM:
				{
					_poolItemList.Add(list[i].goodsID);
				}
				break;
			}
		}

		// Create new icon
		if (_officerIconList.Count < _poolOfficerList.Count)
		{
			for (int i = _officerIconList.Count; i < _poolOfficerList.Count; ++i)
			{
				var icon = Instantiate(OfficerIconProtoType).GetComponent<OfficerIcon>();
				if (icon == null)
				{
					Debug.LogError("Can not create icon!! script: OfficerPoolPanel");
					break;
				}

				icon.gameObject.transform.SetParent(OfficerIconProtoType.transform.parent);
				icon.gameObject.transform.localScale = OfficerIconProtoType.transform.localScale;
				icon.RegistClickCallback(_officerIconClickCallback);
				_officerIconList.Add(icon);
			}
		}

		if (_itemIconList.Count < _poolItemList.Count)
		{
			for (int i = _itemIconList.Count; i < _poolItemList.Count; ++i)
			{
				_itemIconList.Add(Instantiate(ItemIconProtoType).GetComponent<AttachmentIcon>());
				if (_itemIconList[_itemIconList.Count - 1] == null)
				{
					_itemIconList.RemoveAt(_itemIconList.Count - 1);
					Debug.LogError("Can not create icon!! script: OfficerPoolPanel");
					break;
				}

				_itemIconList[_itemIconList.Count - 1].gameObject.transform.SetParent(ItemIconProtoType.transform.parent);
				_itemIconList[_itemIconList.Count - 1].gameObject.transform.localScale = ItemIconProtoType.transform.localScale;
			}
		}

		// close all of icons first
		for (int i = 0; i < _officerIconList.Count; ++i)
		{
			_officerIconList[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < _itemIconList.Count; ++i)
		{
			_itemIconList[i].gameObject.SetActive(false);
		}

		int iconIndex = 0;

		for (int i = 0; i < _poolOfficerList.Count; ++i)
		{
			_officerIconList[i].SetItem(_poolOfficerList[i]);
			_officerIconList[i].transform.SetSiblingIndex(iconIndex);
			iconIndex++;
		}

		// itemIndex moves through the item icons in step with the ITEM entries of list. Those
		// entries were added to _poolItemList in the same order, so each icon gets its own
		// goodsNum.
		int itemIndex = 0;

		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].goodsType == (int)GoodsType.ITEM)
			{
				_itemIconList[itemIndex].SetItemInfo(list[i].goodsID, GoodsType.ITEM, list[i].goodsNum.ToString());
				_itemIconList[itemIndex].transform.SetSiblingIndex(iconIndex);
				iconIndex++;
				itemIndex++;
			}
		}
	}

	/// <summary>
	/// Looks the officer up by ID in _poolOfficerList. When a draw result holds the same officer
	/// twice, the first match is used.
	/// </summary>
	private void _officerIconClickCallback(OfficerIcon icon)
	{
		var officerID = icon.GetOfficerID();
		if (officerID > 0)
		{
			var officer = _poolOfficerList.Find((x) => x.ID == officerID);
			if (officer != null)
			{
				// Opens the officer card in StorePool mode and passes it the officer built from
				// config.
				var dlg = UIManager.ins.GetCompByName<IDCardPanel>("IDCardPanel");
				if (dlg != null)
				{
					dlg.SetOpenType(OfficerInventoryPanel.OpenFromType.StorePool);
					dlg.SetVisible(true);
					dlg.SetOfficerInfo(officer);
				}
			}
		}
	}

	// event
	private void _addNetworkEvent()
	{
	}

	private void _removeNetworkEvent()
	{
	}

	// delegate
	private void _addDelegate()
	{
		// The backdrop, the close button and the confirm button all close the panel.
		UGUIListener.Get(BlackBG).onClick = _onClose;
		UGUIListener.Get(CloseBtn).onClick = _onClose;
		UGUIListener.Get(ConfirmBtn).onClick = _onClose;
		UGUIListener.Get(AgainBtn).onClick = _onAgain;
	}

	private void _removeDelegate()
	{
		UGUIListener.Get(BlackBG).onClick = null;
		UGUIListener.Get(CloseBtn).onClick = null;
		UGUIListener.Get(ConfirmBtn).onClick = null;
		UGUIListener.Get(AgainBtn).onClick = null;
	}

	private void _requestDraw(int drawID)
	{
		// The waiting box is shown before the request is sent.
		Singleton<CommonFunc>.Instance.ShowSendMsgBox(MessageBoxType.DrawCardWaiting);

		try
		{
			MsgClass.Req_Draw req = new MsgClass.Req_Draw();
			req.drawID = drawID;

			NetManager.Send(req, CToSEventCode.Draw_Req, null);
		}
		catch (System.Exception e)
		{
			throw e;
		}
	}

	// Callback
	private void _onClose(GameObject obj)
	{
		SetVisible(false);

		if (_isBagFull)
		{
			MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(FullMsg);
			_isBagFull = false;
		}
	}

	private void _onAgain(GameObject obj)
	{
		MsgClass.PlayerDrawInfo info;
		// DrawInfoDic is keyed by draw type, and drawItemNum holds the player's ticket count for
		// that type.
		if(!Wars_Values.p_data.DrawInfoDic.TryGetValue(_againData.DrawType, out info))
		{
			Debug.LogError("There is no data in DrawInfoDic!! type: " + _againData.DrawType);
			return;
		}

		// With CostNum 10 and drawItemNum 3, the player gets the type's warning and the store buy
		// dialog, and no request is sent.
		if (_againData.CostNum > info.drawItemNum)
		{
			switch ((AgainType)_againData.DrawType)
			{
				case AgainType.Normal:
					MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(NormalPaperWarningMsg);
					_showBuyPaperUI(NormalPaperGoodsID);
					break;
				case AgainType.Premium:
					MonoSingleton<ErrorMessage>.Instance.SetErrorMsg(PremiumPaperWarningMsg);
					_showBuyPaperUI(PremiumPaperGoodsID);
					break;
			}

			return;
		}

		_requestDraw(_againData.ID);
	}

	private void _showBuyPaperUI(int storeGoodsID)
	{
		// If the store config is missing, no dialog opens.
		var storeCfg = CfgMgr.Instance.GetFromUniqueDic<WarsStoreCfg>(CfgType.WarsStore, storeGoodsID);
		if (storeCfg != null)
		{
			var comp = UIManager.ins.GetCompByName<ConfirmBuyPanel>("ConfirmBuyPanel");
			comp.Init(storeCfg, null);
		}
	}

	/// <summary>
	/// Sets the confirm label once and wires the buttons. OnDestroy removes these handlers again.
	/// </summary>
	void Awake () {
		string tempStr = "";
		Wars_Values.stringsDic.TryGetValue(ConfirmMsg, out tempStr);
		ConfirmText.text = tempStr;

		_addNetworkEvent();
		_addDelegate();
	}

	void OnDestroy()
	{
		_removeDelegate();
		_removeNetworkEvent();
	}
}
