using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This is a data transfer object that carries the image information.
    /// </summary>
    public sealed class ImageSaveDTO : VersionedObject {
        /// <summary>
        /// This is the name of the original picture file.
        /// </summary>
        public string OldPictureName { get; set; }
        /// <summary>
        /// This is the file extension of the new image file.
        /// </summary>
        public string NewImageExtensionType { get; set; }
        /// <summary>
        /// This is the picture byte array of the new picture file.
        /// </summary>
        public byte[] PictureStream { get; set; }
        /// <summary>
        /// This is the list of StockIds to be saved
        /// </summary>
        public List<Guid> TrayIDList { get; set; }
        /// <summary>
        /// This is the same with the id if the pack is already created
        /// </summary>
        public Guid PackImageId { get; set; }
        /// <summary>
        /// This is the name of the new image.
        /// </summary>
        public string ImageName { get; set; }
        /// <summary>
        /// This is the note of the new image.
        /// </summary>
        public string ImageNotes { get; set; }
        /// <summary>
        /// This is the image has been marked as default image for the pack or packs
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsDefault { get; set; }
        /// <summary>
        /// This is the image has been marked as a checklist image for the transfer point
        /// </summary>
        /// <seealso cref="bool"/>
        public bool IsChecklist { get; set; }
        /// <summary>
        /// This is the image has been marked as a checklist image for the transfer point
        /// </summary>
        /// <seealso cref="bool"/>
        public bool PrintWithChecklist { get; set; }
        /// <summary>
        /// This tells us if the newly attached image was resized
        /// </summary>
        public bool IsResized { get; set; }
    }
}
