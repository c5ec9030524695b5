namespace SyvaVan.Common.TransferObjects.Admin {
    /// <summary>
    /// This class representes the Logo object (only used when returning the logo to the report broker) 
    /// </summary>
    public sealed class LogoDTO : TransferObject {
        /// <summary>
        /// This is the picture stream of the logo file.
        /// </summary>
        public byte[] Stream { get; set; }
        /// <summary>
        /// This is the name of the logo 
        /// </summary>
        public string Name { get; set; }

    }
}
