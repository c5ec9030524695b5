/*
 * Filters store locations by transfer point and description, with IncludeInactive for inactive
 * ones. Paging is always required.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class OffsiteStoreLocationFilterDTO : FilterTransferObject
    {
        public override bool IsPagingRequired => true;

        public bool IncludeInactive { get; set; }
        public Guid TransferPointId { get; set; }
        public string Description { get; set; }
    }
}
