namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The gender of an entity.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// A gender that is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// A gender representing a male entity.
        /// </summary>
        Male,

        /// <summary>
        /// A gender representing a female entity.
        /// </summary>
        Female
    }
}
