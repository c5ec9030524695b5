/*
 * Holds the criteria for the SMV and cost report: pack text fields, optional tray SMV and tray
 * cost thresholds, each with a numeric comparison type, a flag for non-active packs, and four id
 * lists.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackSMVCostFilterDTO : ReportFilterTransferObject
    {
        public String UniqueCode { get; set; }
        public String UserCode { get; set; }
        public String GIAI { get; set; }
        public String Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        /// <summary>
        /// TraySMV and TrayCost are nullable so either threshold can be left empty, while their
        /// filter type enums always hold a value.
        /// </summary>
        public float? TraySMV { get; set; }
        public ReportNumericFilterTypeEnum TraySMVFilterType { get; set; }
        public float? TrayCost { get; set; }
        public ReportNumericFilterTypeEnum TrayCostFilterType { get; set; }
        public bool IncludeNonActivePacks { get; set; }

        public List<Guid> TransferPointIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public List<Guid> OwnerSiteIds { get; set; }
        public List<Guid> CategoryIds { get; set; }
    }
}
