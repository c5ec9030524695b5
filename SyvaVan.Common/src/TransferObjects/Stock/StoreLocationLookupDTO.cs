using System;

namespace SyvaVan.Common.TransferObjects.Stock
{
    /// <summary>
    /// Description of StoreLocationLookupDTO.
    /// Includes only the store location and identifier. It CANNOT be used for updates inside of the application
    /// </summary>
    public class StoreLocationLookupDTO
    {
        #region Constructors


        #endregion

        /// <summary>Store Location Name</summary>
        public string StoreLocation { get; set; }

        /// <summary>Store Location Id</summary>
        public Guid StoreLocationId { get; set; }
    }
}
