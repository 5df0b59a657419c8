namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Outcome of a purchase, recorded through ICustomInAppPurchase.RecordResolution.
    /// </summary>
    public enum PurchaseResolutionType
    {

        Succeeded,

        Failed,

        Cancelled
    };
}
