/*
 * Custom request combining a scan, a DespatchTrolleyPackDTO, a DespatchTypeEnum and an optional
 * TPId.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetPacksForDespatchIssueRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
        /// <summary>
        /// Declared as DespatchTrolleyPackDTO despite the property name; null unless the caller
        /// sets it.
        /// </summary>
        public DespatchTrolleyPackDTO Trolley { get; set; }
        public DespatchTypeEnum DespatchType { get; set; }
        /// <summary>
        /// Nullable, so omitting it is distinguishable from sending Guid.Empty.
        /// </summary>
        public Guid? TPId { get; set; }
    }
}
