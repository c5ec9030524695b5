/*
 * Holds one item line on a soft pack label: code, description, quantity, optional linen cycle,
 * batch number and expiry, and a SortOrder for placing it among the lines.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class SoftPackItemLabelDTO : TransferObject
    {
        public string UniqueCode { get; set; }
        public string Description { get; set; }
        public int Quantity { get; set; }
        public Int32? LinenCycle { get; set; }
        public string BatchNumber { get; set; }
        public DateTime? BatchExpiryDate { get; set; }
        public int SortOrder { get; set; }
    }
}
