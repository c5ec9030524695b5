/*
 * Describes one pack as scanned at a bedside clean: id, trackable flag, lot, type, codes,
 * description and quantity.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackTrackingTheatreBedsideCleanDTO : TransferObject
    {
        public Guid PackId { get; set; }

        /// <summary>
        /// IsTrackable and LotNumber are plain values set by whoever builds this object.
        /// </summary>
        public bool IsTrackable { get; set; }

        public int LotNumber { get; set; }

        public string PackItemType { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public int Quantity { get; set; }
    }
}
