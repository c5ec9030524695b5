/*
 * Request message for a batch of non-conformance pack position changes. One reason code, one
 * module, one comment and one sign-off flag go with the whole Packs list rather than with each
 * pack.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    public sealed class SaveNonConformancePositionChangeRequest : CustomRequest
    {
        public IList<NonConformancePackPositionChangeDTO> Packs { get; set; }
        public NonConformanceReasonCodeEnum NonConformanceReason { get; set; }

        public ModuleEnum ModuleReference { get; set; }
        public String Comment { get; set; }
        public bool IsSignOff { get; set; }
    }
}
