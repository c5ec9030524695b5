/*
 * Carries one row of the legacy theatre report, joining theatre document fields (number, patient,
 * theatre, creator, patient-id change, sign-off and cancel state) with the fields of one recorded
 * item.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportLegacyTheatreDTO : TransferObject
    {
        public string DocumentNo { get; set; }
        public string PatientId { get; set; }
        public string TheatreName { get; set; }
        public DateTime CreationDate { get; set; }
        public string Operator { get; set; }
        public string OldPatientId { get; set; }
        public string ChangeComment { get; set; }
        /// <summary>
        /// SignOff and Cancelled are nullable, so a row can carry neither true nor false for them.
        /// </summary>
        public bool? SignOff { get; set; }
        public bool? Cancelled { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
        public string ItemType { get; set; }
        public string RecordOperator { get; set; }
        public string LotNumber { get; set; }
        public int Quantity { get; set; }
        public string Supplier { get; set; }
        public string Remark { get; set; }
        public float Cost { get; set; }
        public string SystemComment { get; set; }
        /// <summary>
        /// Machine is an int here, while Cycle stays a string.
        /// </summary>
        public int Machine { get; set; }
        public string Cycle { get; set; }
    }
}
