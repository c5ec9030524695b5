using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Contains request information for saving an Operator
    /// </summary>
    public sealed class SaveOperatorRequest: SaveEntityRequest<OperatorFullDTO>
    {
        /// <summary>
        /// Gets or sets whether the save should raise a warning about the operator spanning
        /// multiple sites.
        /// </summary>
        public bool RaiseMultiSiteWarning { get; set; }
    }
}
