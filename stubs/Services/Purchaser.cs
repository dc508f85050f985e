// Stand-in for the app store's billing (not rebuilt): the store object exists, and no purchase is
// ever paid unless a test itself marks it paid.
public class Purchaser : MonoSingleton<Purchaser>
{
    public bool IsCreated { get; private set; }

    /// <summary>The products asked for, oldest first.</summary>
    public readonly System.Collections.Generic.List<string> Requests = new System.Collections.Generic.List<string>();

    /// <summary>Whether a purchase counts as paid: only a test sets it.</summary>
    public bool PaidForTest;

    /// <summary>Asks the store for the product; the answer is unpaid.</summary>
    public void Buy(string productId, System.Action<bool> onResult)
    {
        Requests.Add(productId);
        onResult(PaidForTest);
    }

    public void CreatePurchaserObj()
    {
        IsCreated = true;
    }
}
