namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve a logo image
    /// </summary>
    public sealed class GetSiteLogoRequest : GetLogoRequest
    {
        #region Properties

        /// <summary>
        /// Indicates the request is coming from Decontamiantion Monitoring
        /// </summary>
        public bool isDeconRequest { get; set; }

        #endregion
    }
}
