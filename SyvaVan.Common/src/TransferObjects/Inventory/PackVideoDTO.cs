/*
 * Describes one video attached to a pack, stored either as an uploaded file or as an external
 * link, with the pack's codes and description.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackVideoDTO : TransferObject
    {
        public Guid PackId { get; set; }
        public string PackUniqueCode { get; set; }
        public string PackUserCode { get; set; }
        public string PackDescription { get; set; }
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
        /// Picks the source from IsExternal: true returns ExternalUrl and false returns
        /// OriginalVideoName. For example, IsExternal false with OriginalVideoName "clip.mp4" gives
        /// "clip.mp4". It is computed on each read and has no setter.
        /// </summary>
        public string FileSource => IsExternal ? ExternalUrl : OriginalVideoName;
    }
}
