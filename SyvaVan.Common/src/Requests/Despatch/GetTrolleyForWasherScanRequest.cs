/*
 * Custom request holding a scanned code and an optional program type Guid.
 */
using System;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetTrolleyForWasherScanRequest : CustomRequest
    {
        public string ScannedCode { get; set; }

        public Guid? SelectedProgramTypeId { get; set; }
    }
}
