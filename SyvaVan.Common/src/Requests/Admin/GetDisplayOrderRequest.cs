using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to get the tracking entity display order
    /// </summary>
    public sealed class GetDisplayOrderRequest : CustomRequest
    {
        /// <summary>
        /// The function type
        /// </summary>
        public TrackedEntityTypeEnum FunctionType { get; set; }
    }
}
