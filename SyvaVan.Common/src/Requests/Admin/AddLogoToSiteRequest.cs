using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to add a logo to a site. It uses the same LogoSaveDTO payload as
    /// EditSiteLogoRequest.
    /// </summary>
    public sealed class AddLogoToSiteRequest : SaveEntityRequest<LogoSaveDTO>
    {
        #region Properties

        /// <summary>
        /// Indicates the request is coming from Decontamiantion Monitoring
        /// </summary>
        public bool isDeconRequest { get; set; }

        #endregion
    }
}
