namespace Solnelix
{
    /// <summary>
    /// The errors posted to SolnelixErrorContext.
    /// </summary>
    public enum Error
    {
        NetworkError,
        NeedUpdate,
        ShopReachPurchaseLimit,
        ShopInvalidReceipt,
    }
}
