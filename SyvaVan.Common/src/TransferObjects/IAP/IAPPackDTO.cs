/*
 * Holds a versioned pack record with its pack id, tracked status and whether it is the latest,
 * plus flags for item GIAI, limited use, soft packs and loan packs.
 */
using Agatha.Common;
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public class IAPPackDTO : VersionedObject
    {
        public Guid PackId { get; set; }
        public TrackedEntityStatusEnum Status { get; set; }
        public bool IsLatest { get; set; }

        public bool HasAnyItemGIAI { get; set; }
        
        public bool IsLimitedUsePack { get; set; }
        
        public bool IsSoftPack {get; set; }
        public bool IsLoanPack { get; set; }
    }
}
