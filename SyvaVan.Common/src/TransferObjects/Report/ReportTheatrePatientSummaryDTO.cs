/*
 * Carries one theatre patient record: its creation date, the theatre by Id and name, and the
 * theatre group with its name and display order.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatrePatientSummaryDTO : TransferObject
    {
        public DateTime CreationDate { get; set; }
        public Guid TheatreId { get; set; }
        public string TheatreName { get; set; }
        public Guid GroupTheatreId { get; set; }

        public string GroupTheatreName { get; set; }
        public int GroupDisplayOrder { get; set; }
    }
}
