/*
 * Summarises compliance for a workstation: counts of packs in jeopardy and in breach, a compliance
 * percentage, and the process stage with its optional date.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Compliance
{
    public sealed class ComplianceSummaryDTO : VersionedObject
    {
        public int ItemsInJeopardy { get; set; }
        public int ItemsInBreach { get; set; }
        public int CompliancePercentage { get; set; }
        public WorkstationFullDTO Workstation { get; set; }
        public SLAProcessEnum ProcessStatus { get; set; }
        public DateTime? ProcessDate { get; set; }
    }
}
