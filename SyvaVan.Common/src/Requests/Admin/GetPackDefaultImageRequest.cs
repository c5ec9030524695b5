using SyvaVan.Common.Enums;



namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    ///     <para>Retrieves a pack image with attributes specified by class params...
    ///     ...formatted and optimised for webclient use.</para>
    /// </summary>
    public sealed class GetPackDefaultImageRequest : GetDocumentImageRequest
    {

        #region Overridden Properties

        /// <summary>
        /// The item type (image, document, video)
        /// </summary>
        public override ImageAndDocumentTypeEnum ItemType
        {
            // ItemType is fixed to Image, so this request cannot fetch documents or videos.
            get { return ImageAndDocumentTypeEnum.Image; }
        }

        #endregion
    }
}
