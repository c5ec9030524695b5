/*
 * Describes one pack image with its name, type, note, original file name, dates and flags, and the
 * picture bytes.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackImageDTO : TransferObject
    {
        public Guid PackId { get; set; }
        public string ImageName { get; set; }
        public string ImageType { get; set; }
        public string ImageNote { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public string OriginalImageName { get; set; }
        public DateTime CreationDate { get; set; }
        public bool IsDefault { get; set; }
        public bool IsChecklist { get; set; }
        public bool PrintWithChecklist { get; set; }
        /// <summary>
        /// The image content as a byte array; PackImageHeaderDTO does not have this field.
        /// </summary>
        public byte[] ImageStream { get; set; }
        /// <summary>
        /// Plain bool, so it reads false unless set.
        /// </summary>
        public bool IsResized { get; set; }
    }
}
