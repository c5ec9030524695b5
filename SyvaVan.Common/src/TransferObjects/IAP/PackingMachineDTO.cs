/*
 * Serializable packing machine transfer object that adds a Name to its versioned base.
 */
using System;

namespace SyvaVan.Common.TransferObjects.IAP
{
    [Serializable]
    public class PackingMachineDTO : VersionedObject
    {
        public string Name { get; set; }
    }
}
