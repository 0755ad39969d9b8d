namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Position in which Banner ad should be placed.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Top and Bottom are screen edges, the next four are corners, and Center is mid-screen.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    };
}
