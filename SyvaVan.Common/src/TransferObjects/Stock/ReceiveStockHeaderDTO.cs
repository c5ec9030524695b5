using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
    //=========================================================================
    /// <summary>
    /// Description of ReceiveStockHeaderDTO.
    /// </summary>
    //=========================================================================
    public class ReceiveStockHeaderDTO : ReceiveStockDTO
    {


        /// <summary>Last updated received quantity</summary>
        public int ReceivedQuantity { get; set; }


        /// <summary>Batch Reference</summary>
        public string BatchReference { get; set; }

        /// <summary>Store Location</summary>
        public string StoreLocation { get; set; }

        /// <summary>Creation Date</summary>
        public DateTime CreationDate { get; set; }

        /// <summary>Created By</summary>
        public string CreatedBy { get; set; }

        /// <summary>Last updated by first name</summary>
        public string LastUpdatedBy { get; set; }

        /// <summary>Stock Area Location Name</summary>
        public string AreaLocation { get; set; }

    }
}
