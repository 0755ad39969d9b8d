namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Native ad type - ad format.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// This is the only format defined, and it is also the zero default value.
        /// </summary>
        CustomTemplate
    }
}
