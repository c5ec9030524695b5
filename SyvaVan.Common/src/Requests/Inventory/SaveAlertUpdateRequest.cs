using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for saving a alert update
    /// </summary>
    public sealed class SaveAlertUpdateRequest : CustomRequest
    {
        /// <summary>
        /// Full alert detail
        /// </summary>
        public AlertUpdateFullDTO UpdateAlerts { get; set; }
    }
}
