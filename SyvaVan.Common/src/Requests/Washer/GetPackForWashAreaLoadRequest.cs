/*
 * Custom request combining a scan with an entity id and an optional program type id, which is null
 * when no program type is chosen.
 */
using System;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class GetPackForWashAreaLoadRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }

        public Guid EntityId { get; set; }

        public Guid? SelectedProgramTypeId { get; set; }
    }
}
