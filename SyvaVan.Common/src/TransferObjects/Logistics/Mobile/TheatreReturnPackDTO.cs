/*
 * One returned pack line: the pack detail Id, lot number, quantity, code and description.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class TheatreReturnPackDTO : TransferObject
    {
        public Guid PackDetailId { get; set; }
        public int LotNumber { get; set; }
        public int Quantity { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
