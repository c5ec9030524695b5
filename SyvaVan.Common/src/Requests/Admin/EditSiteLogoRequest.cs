using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to edit a site logo. It uses the same LogoSaveDTO payload as AddLogoToSiteRequest.
    /// </summary>
    public sealed class EditSiteLogoRequest : SaveEntityRequest<LogoSaveDTO>
    {
        #region Properties

        /// <summary>
        /// Indicates the request is coming from Decontamiantion Monitoring
        /// </summary>
        public bool isDeconRequest { get; set; }

        #endregion
    }
}
