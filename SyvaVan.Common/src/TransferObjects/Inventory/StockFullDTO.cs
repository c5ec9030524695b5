/*
 * Sealed, serializable full stock record extending StockDTO with ids for its lookups, code
 * references, sub-components and the original description, user code and serial number. The
 * constructor starts SubComponents as an empty list, so callers can add to it at once.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using System.Collections.Generic;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// This DTO has the full details of a stock
    /// </summary>
    [Serializable]
    public sealed class StockFullDTO : StockDTO
    {
        public StockFullDTO()
        {
            this.SubComponents = new List<StockSubComponentDTO>();
        }

        public Guid? SupplierId { get; set; }
        public Guid? AlternateSupplierId { get; set; }
        public string SupplierSKU { get; set; }
        /// <summary>
        /// Type, category, size, expense code, case name and depot ids are plain Guids and always
        /// carry a value, while supplier, product code, manufacturer and parent ids are nullable.
        /// </summary>
        public Guid ItemTypeId { get; set; }
        public Guid CategoryId { get; set; }
        public Guid? ProductCodeId { get; set; }
        public Guid ItemSizeId { get; set; }
        public Guid ExpenseCodeId { get; set; }
        public Guid CaseNameId { get; set; }
        public Guid DepotId { get; set; }
        public Guid? ManufacturerId { get; set; }
        public Guid? ParentId { get; set; }
        public int? Quantity { get; set; }
        public Guid UniqueCodeRef { get; set; }
        public Guid UserCodeRef { get; set; }
        public LookupNameEnum ItemTypeEnum { get; set; }
        public bool ProductCodeInvalid { get; set; }
        public IList<StockSubComponentDTO> SubComponents { get; set; }
        public string OriginalDescription { get; set; }
        public string OriginalUserCode { get; set; }
        public string OriginalSerialNumber { get; set; }
    }
}
