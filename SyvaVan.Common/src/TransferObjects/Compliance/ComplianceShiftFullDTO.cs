/*
 * Adds the owning site to the base compliance shift.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Compliance
{
    public class ComplianceShiftFullDTO : ComplianceShiftDTO
    {
        public Guid SiteLocationId { get; set; }
    }
}
