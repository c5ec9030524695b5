using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for saving a pack comment update
    /// </summary>
    public sealed class SavePackCommentUpdateRequest : CustomRequest
    {
        /// <summary>
        /// Full comment detail
        /// </summary>
        public PackCommentUpdateFullDTO UpdatPackComments { get; set; }
    }
}
