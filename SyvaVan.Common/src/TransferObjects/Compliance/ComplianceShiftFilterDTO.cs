/*
 * Query criteria for compliance shifts by site and by whether inactive ones are included; paging
 * is always required.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Compliance
{
    public sealed class ComplianceShiftFilterDTO : FilterTransferObject
    {
        public override bool IsPagingRequired
        {
            get { return true; }
        }

        public bool IncludeInactive { get; set; }
        public Guid? SiteLocationId { get; set; }
    }
}
