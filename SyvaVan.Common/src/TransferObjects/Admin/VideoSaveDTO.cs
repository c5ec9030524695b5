using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries the video information.
    /// </summary>
    public sealed class VideoSaveDTO : TransferObject {
        /// <summary>
        /// Name of the video file without extension.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Any notes pertaining to the video.
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// Original name of the video file with extension.
        /// </summary>
        public string OriginalName { get; set; }
        /// <summary>
        /// Trays the video is linked to. It is null until assigned, so callers must check before
        /// iterating.
        /// </summary>
        public List<Guid> TrayIDList { get; set; }
        /// <summary>
        /// Identifies whether this is the Default video to display for the tray.
        /// </summary>
        public bool IsDefault { get; set; }
        /// <summary>
        /// Identifier of the video record itself, separate from the inherited Id.
        /// </summary>
        public Guid VideoId { get; set; }
        /// <summary>
        /// Link used instead of, or alongside, the uploaded file. It may be null.
        /// </summary>
        public string ExternalUrl { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Offset-aware, so the update time keeps its time zone when it is sent across.
        /// </summary>
        public DateTimeOffset LastUpdateDate { get; set; }
    }
}
