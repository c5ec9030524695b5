using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// Carries the old and new picture together, so one save can replace an existing stock image.
    /// </summary>
    public sealed class ImageSaveToStockDTO : VersionedObject {
        /// <summary>
        /// This is the picture byte array of the original picture file.
        /// </summary>
        public byte[] OldPictureStream { get; set; }
        /// <summary>
        /// This is the name of the original picture file.
        /// </summary>
        public string OldPictureName { get; set; }
        /// <summary>
        /// This is the original StockImageId
        /// </summary>
        public Guid OldPictureID { get; set; }
        /// <summary>
        /// This is the picture byte array of the new picture file.
        /// </summary>
        public byte[] PictureStream { get; set; }
        /// <summary>
        /// This is the name of the new image.
        /// </summary>
        public string ImageName { get; set; }
        /// <summary>
        /// This is the note of the new image.
        /// </summary>
        public string ImageNotes { get; set; }
        /// <summary>
        /// This is the list of StockIds to be saved
        /// </summary>
        public List<Guid> StockIDList { get; set; }
        /// <summary>
        /// This is the same with the id if the pack is already created
        /// </summary>
        public Guid StockImageId { get; set; }
        /// <summary>
        /// This is the file extension of the new image file.
        /// </summary>
        public string NewImageExtensionType { get; set; }
        /// <summary>
        /// Marks this image as the default for the stock items in StockIDList.
        /// </summary>
        public bool IsDefault { get; set; }
        /// <summary>
        /// This tells us if the newly attached image was resized
        /// </summary>
        public bool IsResized { get; set; }
    }
}
