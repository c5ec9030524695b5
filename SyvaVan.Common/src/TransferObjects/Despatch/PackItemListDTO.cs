/*
 * A versioned list of pack items with an optional stock id.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO with minimum details about pack items 
    /// </summary>
    public sealed class PackItemListDTO : VersionedObject
    {
        #region Public Properties

        /// <summary>
        /// This may be null when the packs are not tied to a stock record.
        /// </summary>
        public Guid? StockId { get; set; }

        public List<PackItemDTO> Packs { get; set; }

        #endregion Public Properties
    }
}
