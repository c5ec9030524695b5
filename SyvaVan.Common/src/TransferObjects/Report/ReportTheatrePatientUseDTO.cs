/*
 * Groups the item rows used for one patient record in one theatre, with the record number, patient
 * reference and optional theatre id and name.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatrePatientUseDTO : TransferObject
    {
        public string PatientRecordNumber { get; set; }
        public string PatientRef { get; set; }
        public Guid? TheatreId { get; set; }
        public string TheatreName { get; set; }
        public IList<ReportTheatrePatientUseItemDTO> Items { get; set; }
    }
}
