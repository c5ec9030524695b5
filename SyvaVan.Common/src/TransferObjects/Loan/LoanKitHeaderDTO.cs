/*
 * Holds one row of a loan kit list for display. Related records such as consultant, procedure,
 * supplier and transfer point are already resolved to text. The row also carries the status enum
 * with its description and detail text, the key dates and an overdue flag.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Loan
{
    public sealed class LoanKitHeaderDTO : TransferObject
    {
        public string UniqueCode { get; set; }
        public string Description { get; set; }
        public string Consultant { get; set; }
        public string ConsultantReference { get; set; }
        public string ProcedureCode { get; set; }
        public string Procedure { get; set; }
        public string PatientReference { get; set; }
        public LoanKitStatusEnum Status { get; set; }
        public string StatusDescription { get; set; }
        public string StatusDetail { get; set; }
        public string PONumber { get; set; }
        public string TransferPointName { get; set; }
        public string SupplierName { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime? OrderDate { get; set; }
        public DateTime? RequiredDate { get; set; }
        public DateTime? ExpectedReturnDate { get; set; }
        /// <summary>
        /// Set by whoever fills the row; nothing in this class derives it from ExpectedReturnDate.
        /// </summary>
        public bool IsOverdue { get; set; }
    }
}
