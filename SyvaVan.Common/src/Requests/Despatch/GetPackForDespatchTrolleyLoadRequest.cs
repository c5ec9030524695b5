/*
 * Custom request pairing a scan with a required TrolleyId, an optional TPId and a list of
 * permitted transfer point Guids.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetPackForDespatchTrolleyLoadRequest: CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
        public Guid? TPId { get; set; }
        public Guid TrolleyId { get; set; }

        /// <summary>
        /// A null reference and an empty list are distinct values here; nothing in this type
        /// defaults it.
        /// </summary>
        public List<Guid> AllowedTransferPoints { get; set; }
    }
}
