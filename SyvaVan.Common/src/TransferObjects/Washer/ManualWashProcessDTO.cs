/*
 * Batch of packs to process through manual wash, together with the process type to apply.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Washer
{
    public sealed class ManualWashProcessDTO : TransferObject
    {
        public List<ProcessPackManualWashDTO> Packs { get; set; }
        public PackProcessTypeEnum ProcessType { get; set; }
    }
}
