/*
 * Request message that carries one external cycle detail id and the CycleExternalConfirmLinkEnum
 * value chosen for it.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.External
{
    public sealed class ConfirmExternalCycleDetailRequest : CustomRequest
    {
        public Guid CycleExternalDetailId { get; set; }

        public CycleExternalConfirmLinkEnum ConfirmProcess { get; set; }     
    }
}
