using System;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of ReceiveStockDTO.
    /// </summary>
    public abstract class ReceiveStockDTO : VersionedObject
    {
        /// <summary>Stock Id</summary>
        public Guid StockId { get; set; }

        /// <summary>Description</summary>
        public string StockDescription { get; set; }

        /// <summary>Manufacturer name</summary>
        public string ManufacturerName { get; set; }

        /// <summary>Production Date</summary>
        public DateTime? ProductionDate { get; set; }

        /// <summary>Expiry Date</summary>
        public DateTime? ExpiryDate { get; set; }


        /// <summary>Store Location Id</summary>
        public Guid? StoreLocationId { get; set; }

        /// <summary>Stock Area Location Id</summary>
        public Guid? StockAreaLocationId { get; set; }


        /// <summary>Remaining quantity</summary>
        public int RemainingQuantity { get; set; }


        /// <summary>Is Rejected flag</summary>
        public Boolean IsRejected { get; set; }

        /// <summary>Rejection Reason</summary>
        public Guid? RejectionReasonId { get; set; }
    }
}
