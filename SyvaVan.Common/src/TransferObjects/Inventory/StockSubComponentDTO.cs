/*
 * Describes one stock sub-component with its reference, quantity, batch and the ids of the parent
 * and the sub-component.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class StockSubComponentDTO : TransferObject
    {
        public string Description { get; set; }

        public string ReferenceNo { get; set; }

        public int? Quantity { get; set; }

        public string UniqueCode { get; set; }

        /// <summary>
        /// ParentId and SubComponentId are separate ids.
        /// </summary>
        public Guid ParentId { get; set; }

        public Guid SubComponentId { get; set; }

        public string BatchNo { get; set; }
    }
}
