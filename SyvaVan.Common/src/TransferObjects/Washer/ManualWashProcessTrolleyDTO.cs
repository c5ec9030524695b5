/*
 * Batch of trolleys to process through manual wash, together with the process type to apply.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Washer
{
    public sealed class ManualWashProcessTrolleyDTO : TransferObject
    {
        public List<ProcessTrolleyManualWashDTO> Trollies { get; set; }
        public PackProcessTypeEnum ProcessType { get; set; }
    }
}
