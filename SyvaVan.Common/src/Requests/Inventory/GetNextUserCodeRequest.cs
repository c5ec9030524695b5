using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Get the next user code.
    /// </summary>
    public class GetNextUserCodeRequest : CustomRequest
    {
        /// <summary>
        /// User Code Type to get.
        /// </summary>
        public LookupNameEnum UserCodeType { get; set; }

        /// <summary>
        /// If transfer point used get from its code range
        /// </summary>
        public Guid? TransferPointId { get; set; }
    }
}
