/*
 * Requests a manual wash process on one trolley, with the process type to apply.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ProcessTrolleyManualWashDTO : TransferObject
    {
        public Guid TrolleyId { get; set; }
        public PackProcessTypeEnum ProcessType { get; set; }
    }

}
