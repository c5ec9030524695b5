using Agatha.Common;
using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StoreLocationDTO.
    /// </summary>
    public abstract class StoreLocationDTO : VersionedObject
    {

        #region Locations

        /// <summary>stock area location name</summary>
        public string StockAreaLocationName { get; set; }

        /// <summary>stock area location id</summary>
        public Guid StockAreaLocationId { get; set; }

        /// <summary>distinct store location</summary>
        public string StoreLocationLevel1 { get; set; }
        
        /// <summary>distinct store location</summary>
        public string StoreLocationLevel2 { get; set; }
        
        /// <summary>distinct store location</summary>
        public string StoreLocationLevel3 { get; set; }


        #endregion

        /// <summary>
        /// To ForeignKeyItem
        /// </summary>
        /// <returns></returns>
        public ForeignKeyItem ToForeignKeyItem()
        {
            // Builds the foreign key item from this store location's Id but labels it with the
            // area location name and uses this record's IsActive.
            return new ForeignKeyItem(Id, StockAreaLocationName,IsActive);
        }
    }
}
