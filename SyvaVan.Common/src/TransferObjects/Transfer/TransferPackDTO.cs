/*
 * One pack within a transfer. It holds the id, an optional quantity, codes and description, lot
 * and priority flag, barcode text and image bytes, per-item and total weight, and an optional
 * trolley id.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class TransferPackDTO : TransferObject
    {
        public Guid PackId { get; set; }
        public int? Quantity { get; set; }
        public string PackUniqueCode { get; set; }
        public string PackUserCode { get; set; }
        public string PackGIAI { get; set; }
        public string PackDescription { get; set; }
        public int Lot { get; set; }
        public bool IsPriority { get; set; }
        public string PackBarcode { get; set; }
        public byte[] PackBarcodeImage { get; set; }
        public decimal WeightPerItem { get; set; }
        public decimal TotalWeight { get; set; }
        public Guid? TrolleyId { get; set; }
    }
}
