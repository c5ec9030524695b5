/*
 * Pairs a list of stock video ids with one set of video fields. The fields cover both a stored
 * file name and an external URL.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class BulkUpdateStockVideoDTO : TransferObject
    {
        public List<Guid> StockVideoIds { get; set; }

        public string Title { get; set; }

        public string VideoName { get; set; }

        public string VideoType { get; set; }

        public string VideoNote { get; set; }

        public string OriginalVideoName { get; set; }

        public bool? IsDefault { get; set; }

        /// <summary>
        /// ExternalUrl and IsExternal are independent properties, and nothing here keeps them
        /// consistent with each other.
        /// </summary>
        public string ExternalUrl { get; set; }

        public bool? IsExternal { get; set; }
    }
}
