/*
 * Describes one bulk edit for a list of pack videos: title, names, type, note, default flag and an
 * option to point at an external link.
 */
using System;
using System.Collections.Generic;


namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class BulkUpdatePackVideoDTO : TransferObject
    {
        public List<Guid> PackVideoIds { get; set; }
        public string Title { get; set; }
        public string VideoName { get; set; }
        public string VideoType { get; set; }
        public string VideoNote { get; set; }
        public string OriginalVideoName { get; set; }
        public Nullable<bool> IsDefault { get; set; }
        public string ExternalUrl { get; set; }
        /// <summary>
        /// Nullable like IsDefault, so a request can leave it unset.
        /// </summary>
        public Nullable<bool> IsExternal { get; set; }
    }
}
