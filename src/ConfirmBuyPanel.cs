using System;
using NFLCfg;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks to buy a store item; the purchase goes through the app store's billing and its answer is
/// shown in a box.
/// </summary>
public class ConfirmBuyPanel : MonoBehaviour
{
    public Text m_NameText;
    public GameObject m_BuyBtn;
    public GameObject m_CancelBtn;

    private WarsStoreCfg m_Cfg;
    private Action<bool> m_Callback;

    private void Awake()
    {
        UGUIListener.Get(m_BuyBtn).onClick = _onBuy;
        UGUIListener.Get(m_CancelBtn).onClick = go => gameObject.SetActive(false);
    }

    /// <summary>Shows the item; the callback, if any, hears whether it was paid.</summary>
    public void Init(WarsStoreCfg cfg, Action<bool> callback)
    {
        m_Cfg = cfg;
        m_Callback = callback;
        m_NameText.text = cfg.Name;
        gameObject.SetActive(true);
    }

    private void _onBuy(GameObject go)
    {
        gameObject.SetActive(false);
        MonoSingleton<Purchaser>.Instance.Buy(m_Cfg.ProductID, paid =>
        {
            MessageBox.Show(new MessageBoxInfo { contentStrId = paid ? 2291 : 2290 });
            if (m_Callback != null)
            {
                m_Callback(paid);
            }
        });
    }
}
