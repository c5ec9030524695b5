using System;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Request for converting scan code to packinfo
    /// </summary>
    public sealed class GetPackForStorageCabinetRequest : CustomRequest
    {
        /// <summary>
        /// Scanned request details
        /// </summary>
        public ScanRequestDTO ScanRequest { get; set; }

        /// <summary>
        /// Id of Store Cabinet the pack is being added to
        /// </summary>
        public Guid StorageCabinetId { get; set; }
    }
}
