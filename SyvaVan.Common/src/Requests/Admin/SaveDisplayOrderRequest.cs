using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to Save the Tracking Entity display order
    /// </summary>
    public sealed class SaveDisplayOrderRequest : CustomRequest 
    {
        /// <summary>
        /// The Display Order data passed when a new display order is saved
        /// </summary>
        public DisplayOrderDTO DisplayOrder { get; set; }
    }
}
