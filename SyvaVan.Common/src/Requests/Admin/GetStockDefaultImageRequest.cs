using SyvaVan.Common.Enums;



namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    ///     <para>Retrieves a default stock document with attributes specified by class params...
    ///     ...formatted and optimised for webclient use.</para>
    /// </summary>
    public class GetStockDefaultImageRequest : GetImageForStockRequest
    {
        #region Overridden Properties

        /// <summary>
        /// The item type (image, document, video)
        /// </summary>
        public override ImageAndDocumentTypeEnum ItemType
        {
            // ItemType is fixed to Image. The class is not sealed, so a subclass can override it
            // again.
            get { return ImageAndDocumentTypeEnum.Image; }
        }

        #endregion
    }
}
