/*
 * Custom request bundling a ScanRequestDTO, a DespatchTypeEnum and an optional TPId Guid that may
 * be null.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetPackForDespatchIssueRequest: CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }

        public DespatchTypeEnum DespatchType { get; set; }

        /// <summary>
        /// Nullable, so a request may omit this identifier entirely rather than send Guid.Empty.
        /// </summary>
        public Guid? TPId { get; set; }
    }
}
