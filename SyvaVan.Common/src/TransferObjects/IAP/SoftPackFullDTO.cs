/*
 * Adds the pack, transfer point and operator ids to the soft pack data.
 */
using System;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class SoftPackFullDTO : SoftPackDTO
    {
        public Guid PackId { get; set; }
        public Guid TransferPointId { get; set; }
        public Guid OperatorId { get; set; }
    }
}
