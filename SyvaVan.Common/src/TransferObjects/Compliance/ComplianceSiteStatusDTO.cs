/*
 * Pairs a site-level service-level process stage with the date it applies to.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Compliance
{
    public sealed class ComplianceSiteStatusDTO : TransferObject
    {
        public SLAProcessEnum Process { get; set; }
        public DateTime ProcessDate { get; set; }
    }
}
