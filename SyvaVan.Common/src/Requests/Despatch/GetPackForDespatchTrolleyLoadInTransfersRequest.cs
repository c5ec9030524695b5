/*
 * Custom request pairing a scan with a required TrolleyId and an optional, nullable TPId.
 */
using System;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetPackForDespatchTrolleyLoadInTransfersRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
        public Guid? TPId { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value arrives as Guid.Empty rather than null.
        /// </summary>
        public Guid TrolleyId { get; set; }
    }
}
