/*
 * Carries one theatre patient record for a report: record number, theatre and patient reference,
 * creation, sign-off, cancellation and matching details, and the nested list of packs used on it.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatrePatientDTO : TransferObject
    {
        public string PatientRecordNumber { get; set; }
        public string TheatreName { get; set; }
        public string PatientRef { get; set; }
        /// <summary>
        /// Two fixed slots hold previous records, each with a type, reference, optional change date
        /// and reason, so a third earlier record has no place here.
        /// </summary>
        public string PreviousRecord1Type { get; set; }
        public string PreviousRecord1Reference { get; set; }
        public DateTime? PreviousRecord1ChangeDate { get; set; }
        public string PreviousRecord1Reason { get; set; }
        public string PreviousRecord2Type { get; set; }
        public string PreviousRecord2Reference { get; set; }
        public DateTime? PreviousRecord2ChangeDate { get; set; }
        public string PreviousRecord2Reason { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime? SignOffDate { get; set; }
        public String CreateOperatorName { get; set; }
        public String SignOffOperatorName { get; set; }
        public Boolean IsCancelled { get; set; }
        public String CancelReason { get; set; }
        public String MatchOperatorName { get; set; }
        /// <summary>
        /// Packs is not created by this class, so it stays null until set.
        /// </summary>
        public IList<ReportTheatrePatientPackDTO> Packs { get; set; }
    }
}
