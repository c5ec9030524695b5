/*
 * Describes one theatre item for a report, with its code, description and type, and nests its uses
 * as a list of ReportTheatreItemUseDTO rows.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatreItemDTO : TransferObject
    {
        public bool IsPatientItem { get; set; }
        public String UniqueCode { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public List<ReportTheatreItemUseDTO> ItemUse { get; set; }
    }
}
