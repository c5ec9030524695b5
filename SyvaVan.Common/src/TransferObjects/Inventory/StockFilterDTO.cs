/*
 * Filter criteria for searching stock, built on the shared filter base and always requiring
 * paging. It combines optional ids, text fields, numeric values and tri-state flags. It adds plain
 * bool switches for active state, sub-component handling and assigned pack counts, plus a
 * quick-find string.
 */
using SyvaVan.Common.Enums;
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class StockFilterDTO : FilterTransferObject
    {
        public override bool IsPagingRequired => true;
        public Guid? ItemTypeId { get; set; }
        public Guid? ProductCodeId { get; set; }
        public Guid? ItemSizeId { get; set; }
        public Guid? SupplierId { get; set; }
        public Guid? AlternateSupplierId { get; set; }
        public Guid? ExpenseCodeId { get; set; }
        public Guid? DepotId { get; set; }
        public Guid? CategoryId { get; set; }
        public Guid? CaseNameId { get; set; }
        public Guid? ManufacturerId { get; set; }
        public string Description { get; set; }
        public string SerialNo { get; set; }
        public string ReferenceNo { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public float? StockSMV { get; set; }
        public float? Charge { get; set; }
        public float? CasePrice { get; set; }
        public long? UnitFactor { get; set; }
        /// <summary>
        /// Nullable flags have three states, so a criterion can be true, false or left null; the
        /// plain bools further down always hold a value.
        /// </summary>
        public bool? HasImage { get; set; }
        public bool? HasDocument { get; set; }
        public bool? HasVideo { get; set; }
        public bool? HasSubcomponents { get; set; }
        public bool? IsSoftPackItem { get; set; }
        public bool? IsBatchDataRequired { get; set; }
        public bool? IsLoanStock { get; set; }
        /// <summary>
        /// These are three independent bools, and nothing in this class stops more than one of them
        /// from being true at the same time.
        /// </summary>
        public bool ActiveStockOnly { get; set; }
        public bool InactiveStockOnly { get; set; }
        public bool AllStock { get; set; }
        public bool ExcludeSubComponents { get; set; }
        public bool OnlySubComponents { get; set; }
        public DateTime? CreationDate { get; set; }
        /// <summary>
        /// Paired with CreationDate. As a non-nullable enum it always holds a value, which is its
        /// default when it has not been set.
        /// </summary>
        public ReportNumericFilterTypeEnum CreationDateFilterType { get; set; }
        public bool IncludeAssignedPackCounts { get; set; }
        public bool ShowCountForJustMySite { get; set; }
        public bool ShowCountIncludesInactivePacks { get; set; }
        public bool ShowQuantity { get; set; }
        public bool ExcludeOldStock { get; set; }
        public string QuickFind { get; set; }
    }
}
