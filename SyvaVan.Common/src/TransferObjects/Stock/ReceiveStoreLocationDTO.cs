using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// How much stock a store location holds and the most it may hold.
    /// </summary>
    public sealed class ReceiveStoreLocationDTO : TransferObject
    {
        ///<summary>
        ///store Location
        ///</summary>
        public string StoreLocation { get; set; }

        ///<summary>
        ///quantity of stock
        ///</summary>
        public int Quantity { get; set; }

        ///<summary>
        ///Max Quantity for stock based of store locations setup
        ///</summary>
        public int MaxQuantity { get; set; }

        ///<summary>
        ///Area Location of Store Location belongs
        ///</summary>
        public Guid AreaLocationId { get; set; }
        ///<summary>
        ///Area Location
        ///</summary>
        public string AreaLocation { get; set; }
    }
}
