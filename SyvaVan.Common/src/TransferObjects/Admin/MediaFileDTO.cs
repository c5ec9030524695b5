/*
 * Versioned media file record holding the raw bytes with type, source, name, title, note, and
 * resized, thumbnail and default flags. ReferenceId ties the file to the record that owns it.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Admin
{
    using System;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
	
	public class MediaFileDTO : VersionedObject	{
        /// <summary>
        /// Virtual, as is MediaSource, so a subclass can override how the type is read or set.
        /// </summary>
        public virtual ImageAndDocumentTypeEnum FileType { get; set; }

        public virtual MediaSourceEnum MediaSource { get; set; }

        public string FileName { get; set; }

        public string FileTitle { get; set; }

        public string Note { get; set; }

        public bool IsImageResized { get; set; }

        public bool IsThumbnailImage { get; set; }

        public bool IsDefault { get; set; }

        public byte[] FileStream { get; set; }

        public System.Guid ReferenceId { get; set; }
	}
}
