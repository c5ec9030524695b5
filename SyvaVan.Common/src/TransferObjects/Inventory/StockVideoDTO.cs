/*
 * Describes one video attached to a stock item, stored either as an uploaded file or as an
 * external link.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class StockVideoDTO : TransferObject
    {
        public Guid PackStockId { get; set; }
        public string StockCode { get; set; }
        public string StockDescription { get; set; }
        public string VideoName { get; set; }
        public string VideoType { get; set; }
        public string VideoNote { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public string OriginalVideoName { get; set; }
        public DateTime CreationDate { get; set; }
        public bool IsDefault { get; set; }
        public string Title { get; set; }
        public string ExternalUrl { get; set; }
        public bool IsExternal { get; set; }
        /// <summary>
        /// Returns ExternalUrl when IsExternal is true and OriginalVideoName otherwise; with
        /// IsExternal true and ExternalUrl "v1" it gives "v1". It is read-only and computed on each
        /// read.
        /// </summary>
        public string FileSource => IsExternal ? ExternalUrl : OriginalVideoName;
    }
}
