/*
 * An abstract versioned base for a stock item. It holds the description, reference and serial
 * numbers, unit factor, float prices and charge, and item type text. It also has soft pack, loan
 * and old stock flags, an optional batch requirement, codes and a complexity rating.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public abstract class StockDTO : VersionedObject
    {
        public string Description { get; set; }
        public bool SoftPackItem { get; set; }
        public string ReferenceNo { get; set; }
        public string SerialNumber { get; set; }
        public int UnitFactor { get; set; }
        public float CasePrice { get; set; }
        public float Charge { get; set; }
        public float StockSMV { get; set; }
        public string ItemType { get; set; }
        public bool LoanStock { get; set; }
        public bool IsOldStock{ get; set; }
        public bool? IsBatchNumberRequired { get; set; }

        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public int ComplexityRating { get; set; }
    }
}
