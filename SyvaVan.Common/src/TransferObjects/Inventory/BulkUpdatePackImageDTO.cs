/*
 * Holds one bulk edit for a list of pack images: the replacement picture bytes and its extension,
 * the name, notes and an optional default flag.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class BulkUpdatePackImageDTO : TransferObject
    {
        public List<Guid> PackImageIds { get; set; }
        public string NewImageExtensionType { get; set; }
        public byte[] PictureStream { get; set; }
        public string ImageName { get; set; }
        public string ImageNotes { get; set; }
        public Nullable<bool> IsDefault { get; set; }
    }
}
