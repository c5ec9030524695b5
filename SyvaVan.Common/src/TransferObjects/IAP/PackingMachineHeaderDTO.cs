/*
 * Sealed header form of the packing machine DTO, adding no members.
 */
using System;

namespace SyvaVan.Common.TransferObjects.IAP
{
    [Serializable]
    public sealed class PackingMachineHeaderDTO : PackingMachineDTO
    {
    }
}
