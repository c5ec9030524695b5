/*
 * Holds the criteria for the theatre patient use report: an optional date range, a patient
 * reference and a list of theatre ids.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatrePatientUseFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string PatientRef { get; set; }
        public List<Guid> TheatreIds { get; set; }
    }
}
