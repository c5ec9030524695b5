/*
 * Carries one pack alert entry: when and by whom it was created, the pack's speciality, codes,
 * description and lot number, the alert message, and the area it was raised in.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackAlertHistoryDTO : TransferObject
    {
        public DateTime CreationDate { get; set; }
        public string OperatorName { get; set; }
        public string Speciality { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string LotNumber { get; set; }
        public string Message { get; set; }
        public string AreaRaisedIn { get; set; }
    }
}
