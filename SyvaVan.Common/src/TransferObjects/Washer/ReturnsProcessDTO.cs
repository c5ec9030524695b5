/*
 * Batch of returned packs with a process type, plus the Ids of trolleys to empty as part of the
 * same request.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Washer
{
    public sealed class ReturnsProcessDTO : TransferObject
    {
        public List<ProcessPackReturnsDTO> Packs { get; set; }
        public PackProcessTypeEnum ProcessType { get; set; }
        public IList<Guid> TrolleysToEmpty { get; set; }
    }
}
