using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StockAreaLocationFullDTO.
    /// </summary>
    public class StockAreaLocationFullDTO : StockAreaLocationDTO
    {
        /// <summary>Site Location Id</summary>
        public Guid SiteLocationId { get; set; }

        /// <summary>Truck depot delivery cost</summary>
        public decimal DeliveryCharge { get; set; }

        /// <summary>Truck depot extra cost</summary>
        public decimal ExtraCharge { get; set; }

        /// <summary>Cost Modifier</summary>
        public decimal CostModifier { get; set; }

        /// <summary>Add VAT for external site</summary>
        public bool AddVAT { get; set; }

        /// <summary>Issue note copies</summary>
        public int IssueNoteCopies { get; set; }
    }
}
