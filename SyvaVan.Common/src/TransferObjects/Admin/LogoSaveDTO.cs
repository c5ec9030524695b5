namespace SyvaVan.Common.TransferObjects.Admin {
    using System;

    /// <summary>
    /// This is a data transfer object that carries the logo information.
    /// </summary>
    public sealed class LogoSaveDTO : VersionedObject {

        /// <summary>
        /// This is the picture byte array of the original logo file.
        /// </summary>
        public byte[] OldPictureStream { get; set; }

        /// <summary>
        /// This is the name of the original logo file.
        /// </summary>
        public string OldPictureName { get; set; }
        
        /// <summary>
        /// This is the picture byte array of the new logo file.
        /// </summary>
        public byte[] PictureStream { get; set; }
        /// <summary>
        /// This is the name of the new logo file.
        /// </summary>
        public string LogoName { get; set; }

        /// <summary>
        /// Site the logo belongs to. Guid.Empty means it was not set.
        /// </summary>
        public Guid SiteID { get; set; }

        /// <summary>
        /// This is the file extension of the logo file.
        /// </summary>
        public string NewImageExtensionType { get; set; }

    }
}
