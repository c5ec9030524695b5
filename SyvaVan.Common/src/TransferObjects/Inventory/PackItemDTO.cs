/*
 * Represents one line of a pack's item list: a stock reference with its quantity, checking and
 * batch state, display copies of stock fields, GIAI data, and child lists of sub-components,
 * action records and repair services. The LineType setter keeps LineTypeDescription in step. Clone
 * produces an independent copy whose lists can be changed without touching the original.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    /// <summary>
    /// Implements ICloneable so that a line can be duplicated together with its child lists.
    /// </summary>
    public class PackItemDTO : TransferObject, ICloneable
    {
        public Guid PackDetailId { get; set; }
        public Guid? StockId { get; set; }
        public long Quantity { get; set; }
        public long? MissingQuantity { get; set; }
        public int SortOrder { get; set; }
        public SetCheckingItemStatusEnum? SetCheckingStatus { get; set; }
        public string CheckingStatus { get; set; }
        public string BatchNumber { get; set; }
        public bool IsBold { get; set; }
        public bool? IsBatchNumberRequired { get; set; }
        public PackItemBatchStatusEnum? BatchStatus { get; set; }
        /// <summary>
        /// Backing field for LineType; the setter below also writes LineTypeDescription.
        /// </summary>
        private PackItemLineTypeEnum _lineType;
        public PackItemLineTypeEnum LineType
        {
            get { return _lineType; }
            set
            {
                _lineType = value;
                // Only Header, Item and Blank set a description. Any other enum value stores the
                // line type but leaves LineTypeDescription as it was.
                switch (value)
                {
                    case PackItemLineTypeEnum.Header:
                        LineTypeDescription = "Header";
                        break;
                    case PackItemLineTypeEnum.Item:
                        LineTypeDescription = "Item";
                        break;
                    case PackItemLineTypeEnum.Blank:
                        LineTypeDescription = "Blank";
                        break;
                }
            }
        }
        public Guid? PackItemHeaderId { get; set; }
        /// <summary>
        /// The LineType setter writes this, but it can also be set on its own, so a later
        /// assignment here replaces the text the setter chose.
        /// </summary>
        public string LineTypeDescription { get; set; }
        public string StockCode { get; set; }
        public string StockUserCode { get; set; }
        public string StockDescription { get; set; }
        public float? StockSMV { get; set; }
        public float? StockCharge { get; set; }
        public string StockItemTypeDescription { get; set; }
        public string StockSupplier { get; set; }
        public string StockSerialNumber { get; set; }
        public bool IsStockImageAssigned { get; set; }
        public bool IsStockDocAssigned { get; set; }
        public bool IsStockVideoAssigned { get; set; }
        public int ComplexityRating { get; set; }

        public bool HasSubComponents { get; set; }
        /// <summary>
        /// May be null; Clone treats a null list the same as an empty one.
        /// </summary>
        public List<StockSubComponentHeaderDTO> SubComponents { get; set; }
        public List<PackItemActionRecordDTO> ItemActionRecords { get; set; }
        public List<PackRepairServiceDTO> ItemRepairService { get; set; }

        //  GIAI INFORMATION
        public string GIAI { get; set; }
        public Guid GIAIRef { get; set; }

        public Guid CorrelationId { get; set; }

        /// <summary>
        /// Copies scalar fields and deep-copies the three child lists. ComplexityRating is
        /// copied as well. Because LineType is set before
        /// LineTypeDescription in the initializer, the copied description wins over the one the
        /// setter writes.
        /// </summary>
        public object Clone()
        {
            // Strings are shared rather than duplicated, which is harmless because .NET strings
            // are immutable.
            var copy = new PackItemDTO
            {
                Id = Id,
                PackDetailId = PackDetailId,
                StockId = StockId,
                Quantity = Quantity,
                MissingQuantity = MissingQuantity,
                SortOrder = SortOrder,
                SetCheckingStatus = SetCheckingStatus,
                CheckingStatus = CheckingStatus,
                BatchNumber = BatchNumber,
                IsBold = IsBold,
                IsBatchNumberRequired = IsBatchNumberRequired,
                BatchStatus = BatchStatus,
                LineType = LineType,
                PackItemHeaderId = PackItemHeaderId,
                LineTypeDescription = LineTypeDescription,
                StockCode = StockCode,
                StockUserCode = StockUserCode,
                StockDescription = StockDescription,
                StockSMV = StockSMV,
                StockCharge = StockCharge,
                StockItemTypeDescription = StockItemTypeDescription,
                StockSupplier = StockSupplier,
                StockSerialNumber = StockSerialNumber,
                IsStockImageAssigned = IsStockImageAssigned,
                IsStockDocAssigned = IsStockDocAssigned,
                IsStockVideoAssigned = IsStockVideoAssigned,
                ComplexityRating = ComplexityRating,
                GIAI = GIAI,
                GIAIRef = GIAIRef,
                HasSubComponents = HasSubComponents,
                CorrelationId = CorrelationId
            };

            // The copy always gets a new list, even when the source list is null, so callers of
            // Clone can add to it without a null check.
            copy.ItemRepairService = new();
            // The pattern is false for null or empty lists. Each element's own Clone is called and
            // the result cast back, so a null element would throw NullReferenceException.
            if (ItemRepairService is { Count: > 0 })
                foreach (var x in ItemRepairService)
                    copy.ItemRepairService.Add((PackRepairServiceDTO)x.Clone());

            copy.ItemActionRecords = new();
            if (ItemActionRecords is { Count: > 0 })
                foreach (var x in ItemActionRecords)
                    copy.ItemActionRecords.Add((PackItemActionRecordDTO)x.Clone());

            copy.SubComponents = new();
            if (SubComponents is { Count: > 0 })
                foreach (var x in SubComponents)
                    copy.SubComponents.Add((StockSubComponentHeaderDTO)x.Clone());

            // Returned as object to satisfy ICloneable, so callers cast it back to PackItemDTO.
            return copy;
        }
    }
}
