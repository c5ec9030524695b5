using System;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object form the Despatch Receive Table
    /// </summary>
    public sealed class DespatchReceiveDTO : TransferObject
    {
        #region Public Properties

        /// <summary>
        /// Pack being received; the store location is optional.
        /// </summary>
        public PackTrackingDTO ReceivePackTracking { get; set; }

        public Guid? StoreLocationId { get; set; }

        #endregion
    }
}
