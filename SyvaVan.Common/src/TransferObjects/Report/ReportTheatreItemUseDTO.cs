/*
 * Records one use of a theatre item: the patient reference, the theatre by optional id and name,
 * when and by whom it was added, lot number, decimal cost and quantity.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportTheatreItemUseDTO : TransferObject
    {
        public string PatientRef { get; set; }
        public Guid? TheatreId { get; set; }
        public string TheatreName { get; set; }
        public DateTime AddedDate { get; set; }
        public string AddedOperatorName { get; set; }
        public string LotNumber { get; set; }
        public decimal Cost { get; set; }
        public int Quantity { get; set; }
    }
}
