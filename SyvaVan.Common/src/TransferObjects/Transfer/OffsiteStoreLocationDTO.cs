/*
 * A store location: a description under one transfer point id. The Header variant derives from it.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public class OffsiteStoreLocationDTO : VersionedObject
    {
        public Guid TransferPointId { get; set; }
        public string Description { get; set; }
    }
}
