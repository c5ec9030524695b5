/*
 * Describes a set of changes to a stock record: its descriptive text, numbers, prices, related
 * ids, complexity rating and flags. Every value type here is nullable and the strings can be null.
 * This lets any field be absent from the change set instead of carrying a default such as 0 or
 * false.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class StockUpdateChangesDTO : TransferObject
    {
        public string Description { get; set; }
        public bool? IsSoftPackItem { get; set; }
        public string ReferenceNo { get; set; }
        public string SerialNumber { get; set; }
        public int? UnitFactor { get; set; }
        public float? CasePrice { get; set; }
        public float? Charge { get; set; }
        public float? StockSMV { get; set; }
        public Guid? SupplierId { get; set; }
        public Guid? AlternateSupplierId { get; set; }
        public Guid? ItemTypeId { get; set; }
        public Guid? CategoryId { get; set; }
        public Guid? ProductCodeId { get; set; }
        public Guid? ItemSizeId { get; set; }
        public Guid? ExpenseCodeId { get; set; }
        public Guid? CaseNameId { get; set; }
        public Guid? DepotId { get; set; }
        public Guid? ManufacturerId { get; set; }
        public int? ComplexityRating { get; set; }
        public bool? IsOldStock { get; set; }
    }
}
