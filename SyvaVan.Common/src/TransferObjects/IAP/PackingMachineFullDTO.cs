/*
 * Sealed packing machine DTO that adds the machine's type to the shared Name.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.IAP
{
    [Serializable]
    public sealed class PackingMachineFullDTO : PackingMachineDTO
    {
        public PackingMachineTypeEnum MachineType { get; set; }
    }
}
