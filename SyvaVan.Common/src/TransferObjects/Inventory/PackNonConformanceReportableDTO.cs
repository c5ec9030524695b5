/*
 * Holds whether a pack non-conformance is reportable, who it is reported to, when and by whom it
 * was reported, and who last updated it.
 */
using System;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PackNonConformanceReportableDTO : TransferObject
    {
        public LookupHeaderDTO ReportIssueTo { get; set; }
        public bool IsReportable { get; set; }
        /// <summary>
        /// Nullable, so the date can stay unset.
        /// </summary>
        public Nullable<DateTime> DateReported { get; set; }
        public string ReportedBy { get; set; }
        public ForeignKeyItem LastUpdatedOperator { get; set; }
    }

}
