/*
 * Custom request combining a scanned code, a ScanProcessAreaEnum, a DespatchTypeEnum and an
 * optional TransferPointId.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetTrolleyScanRequest: CustomRequest
    {
        public string ScannedCode { get; set; }
        public ScanProcessAreaEnum Process { get; set; }
        public DespatchTypeEnum DespatchType { get; set; }
        /// <summary>
        /// Nullable, unlike most identifiers in these requests, so it may be left unset.
        /// </summary>
        public Guid? TransferPointId { get; set; }
    }
}
