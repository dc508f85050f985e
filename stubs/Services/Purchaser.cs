// Stand-in for the app store's billing (not rebuilt): the store object exists, and no purchase is
// ever paid unless a test itself marks it paid.
public class Purchaser : MonoSingleton<Purchaser>
{
    public bool IsCreated { get; private set; }

    public void CreatePurchaserObj()
    {
        IsCreated = true;
    }
}
