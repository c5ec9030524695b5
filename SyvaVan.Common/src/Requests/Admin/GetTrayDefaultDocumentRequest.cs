using SyvaVan.Common.Enums;



namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    ///     <para>Retrieves a default tray/container document with attributes specified by class params...
    ///     ...formatted and optimised for webclient use.</para>
    /// </summary>
    public sealed class GetTrayDefaultDocumentRequest : GetDocumentImageRequest
    {
        #region Overridden Properties

        /// <summary>
        /// The item type (image, document, video)
        /// </summary>
        public override ImageAndDocumentTypeEnum ItemType
        {
            // ItemType is fixed to Document, and DocumentType below selects which kind of document
            // is returned.
            get { return ImageAndDocumentTypeEnum.Document; }
        }

        /// <summary>
        /// The document type (Rqquest Card or Pack Card)
        /// </summary>
        public DocumentTypeEnum DocumentType { get; set; }

        #endregion
    }
}
