/*
 * One item within a non-conformance pack. It is listed so the user can select items and change
 * their quantities for removal.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class NonConformancePackItemDTO : TransferObject
    {
        public Guid? StockId { get; set; }
        public string StockDescription { get; set; }
        public string StockUniqueCode { get; set; }
        /// <summary>
        /// The current quantity; OrignalPackItemQuantity below keeps the starting value, so the two
        /// can be compared.
        /// </summary>
        public long PackItemQuantity { get; set; }
        public string PackItemGIAI { get; set; }
        /// <summary>
        /// Set when the item has been chosen in the list of items.
        /// </summary>
        public bool IsSelected { get; set; }
        public long OrignalPackItemQuantity { get; set; }
    }
}
