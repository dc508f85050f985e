using UnityEngine;

/// <summary>
/// The store: quick purchases of gold go through the app store's billing.
/// </summary>
public class GameStorePanel : BaseUIClass
{
    public string m_GoldProductId = "gold_pack";

    /// <summary>
    /// Buys the gold pack for the panel the player came from; the answer is shown in a box.
    /// </summary>
    public void FastBuyGold(BaseUIClass from, bool isFromBattle)
    {
        MonoSingleton<Purchaser>.Instance.Buy(m_GoldProductId, paid =>
            MessageBox.Show(new MessageBoxInfo { contentStrId = paid ? 2251 : 2250 }));
    }
}
