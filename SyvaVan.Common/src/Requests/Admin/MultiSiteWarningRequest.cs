using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to Add/Update a MultiSite
    /// </summary>
    public sealed class MultiSiteWarningRequest : CustomRequest
    {
        /// <summary>
        /// Object that holds the data to save
        /// </summary>
        public MultiSiteWarningDTO MultiSiteWarningDetails { get; set; }
    }
}
