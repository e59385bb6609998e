namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Native ad types.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// A native ad support for one or more assets in all of the AdChoices, App install, and Content
        /// ad formats. A Custom Native Template ad can support any subset of these formats, as
        /// configured on the AdMob or Google Ad Manager UI. A Custom Native Template ad is
        /// configured with a template ID that specifies which of these formats a given ad supports,
        /// as well as their presentation. For more information about adding Custom Native ads through
        /// Google Ad Manager, consult the documentation:
        /// https://support.google.com/dfp_premium/answer/7105009
        /// </summary>
        CustomTemplate
    }
}
