namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender of the user for demographic targeting. Setting the request's gender field provides
    /// a hint to ad networks on the gender of the intended audience of an ad. The gender mapping
    /// between Google Ad Manager and ad networks can vary.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is the zero default, so an unset field reads as Unknown.
        /// </summary>
        Unknown,
        Male,
        Female
    };
}
