/*
 * Extends ProcessPackDTO with the module doing the processing and a required transfer point id.
 */
using SyvaVan.Common.Enums;
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ProcessPackDespatchTrolleyDTO : ProcessPackDTO
    {
        public ModuleEnum ProcessModule { get; set; }

        public Guid TransferPointId { get; set; }
    }
}
