/*
 * Request message that names one external cycle detail by id, gives the unlink step to take, and
 * adds a confirm-link value that may be null.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.External
{
    public sealed class UnlinkExternalCycleDetailRequest : CustomRequest
    {        
        public Guid CycleExternalDetailId { get; set; }
        
        public CycleExternalLinkEnum UnlinkProcess { get; set; }

        public CycleExternalConfirmLinkEnum? ConfirmProcess { get; set; }
    }
}
