/*
 * Has the same fields as StockSubComponentDTO but is not sealed, and it adds a copy method.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class StockSubComponentHeaderDTO : TransferObject
    {
        public string Description { get; set; }

        public string ReferenceNo { get; set; }

        public int? Quantity { get; set; }

        public string UniqueCode { get; set; }

        public Guid ParentId { get; set; }

        public Guid SubComponentId { get; set; }

        public string BatchNo { get; set; }

        /// <summary>
        /// Returns a new instance with Id and every property copied one by one. Any property added
        /// later must be added here too, or the copy leaves it at its default. The return type is
        /// object, so callers must cast the result.
        /// </summary>
        public object Clone()
        {
            return new StockSubComponentHeaderDTO
            {
                Id = this.Id,
                Description = this.Description,
                ReferenceNo = this.ReferenceNo,
                Quantity = this.Quantity,
                UniqueCode = this.UniqueCode,
                ParentId = this.ParentId,
                SubComponentId = this.SubComponentId,
                BatchNo = this.BatchNo,
            };
        }
    }
}
