/*
 * Serializable search-result form of stock, extending StockDTO with display strings, media flags
 * set by the producer, assignment counts and header sub-components. Clone builds a new instance by
 * copying a chosen set of properties and cloning each sub-component, then returns it typed as
 * object.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using System.Collections.Generic;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// This DTO has only the stock details needed for primary items, it is user for search result list
    /// </summary>
    [Serializable]
    public class StockHeaderDTO : StockDTO
    {
        public string CreationOperatorName { get; set; }
        public DateTime CreationDate { get; set; }
        public string Supplier { get; set; }
        public string AlternateSupplier { get; set; }
        public string SupplierSKU { get; set; }
        public string Category { get; set; }
        public string ProductCode { get; set; }
        public string ItemSize { get; set; }
        public string ExpenseCode { get; set; }
        public string CaseName { get; set; }
        public string Depot { get; set; }
        public string Manufacturer { get; set; }
        public LookupNameEnum? StockTypeName { get; set; }
        public bool IsImageAssigned { get; set; }
        public bool IsDocumentAssigned { get; set; }
        public bool IsVideoAssigned { get; set; }
        public bool HasMultiVideo { get; set; }
        public bool HasMultiImage { get; set; }
        public bool HasMultiDoc { get; set; }
        public bool HasSubComponents { get; set; }

        /// <summary>
        /// No constructor creates this list, so it is null until assigned; Clone handles that case.
        /// </summary>
        public List<StockSubComponentHeaderDTO> SubComponents { get; set; }

        public int AssignedToCount { get; set; }
        public int AssignedToQuantity { get; set; }
        public int AssignedToAllCount { get; set; }
        public int AssignedToAllQuantity { get; set; }
        public string AssignedToToolTop { get; set; }

		/// <summary>
		/// Returns object, so callers must cast to StockHeaderDTO; a property appears on the copy
		/// only if the initializer below assigns it, so a new property must be added there to be
		/// copied.
		/// </summary>
		public object Clone()
		{
            StockHeaderDTO headerDTO = new StockHeaderDTO
            {
                Id = this.Id,
                IsImageAssigned = this.IsImageAssigned,
                Supplier = this.Supplier,
                AlternateSupplier = this.AlternateSupplier,
                Category = this.Category,
                ProductCode = this.ProductCode,
                ItemSize = this.ItemSize,
                ExpenseCode = this.ExpenseCode,
                CaseName = this.CaseName,
                Depot = this.Depot,
                Manufacturer = this.Manufacturer,
                StockTypeName = this.StockTypeName,
                IsDocumentAssigned = this.IsDocumentAssigned,
                IsVideoAssigned = this.IsVideoAssigned,
                HasMultiVideo = this.HasMultiVideo,
                HasMultiImage = this.HasMultiImage,
                HasMultiDoc = this.HasMultiDoc,
                HasSubComponents = this.HasSubComponents,
                AssignedToCount = this.AssignedToCount,
                AssignedToQuantity = this.AssignedToQuantity,
                AssignedToAllCount = this.AssignedToAllCount,
                AssignedToAllQuantity = this.AssignedToAllQuantity
            };

            // The copy always gets its own new list, which stays empty when the source list is
            // null or empty, so the copy's SubComponents is never null and never shares the source
            // list.
            headerDTO.SubComponents = new List<StockSubComponentHeaderDTO>();
            if ((this.SubComponents != null) && (this.SubComponents.Count > 0))
            {
                foreach (StockSubComponentHeaderDTO subComponent in this.SubComponents)
                {
                    // Each element's Clone result is cast back to StockSubComponentHeaderDTO,
                    // which throws InvalidCastException if another type comes back; a null element
                    // throws NullReferenceException here.
                    headerDTO.SubComponents.Add((StockSubComponentHeaderDTO)subComponent.Clone());
                }
            }

            return headerDTO;
		}
	}
}
