/*
 * Carries one pick-list row: a transfer point by Id and name, an item description, and its
 * quantity.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaReturnsPickListDTO : TransferObject
    {
        public Guid TransferPointId { get; set; }
        public string TransferPointName { get; set; }

        public string Description { get; set; }
        public int Quantity { get; set; }
    }
}
