/*
 * Pairs a list of stock image ids with one set of image fields, the new file extension and the
 * picture bytes. IsDefault is nullable, so it can stay null.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class BulkUpdateStockImageDTO : TransferObject
    {
        public List<Guid> StockImageIds { get; set; }

        public string NewImageExtensionType { get; set; }

        public byte[] PictureStream { get; set; }

        public string ImageName { get; set; }

        public string ImageNotes { get; set; }

        public bool? IsDefault { get; set; }
    }
}
