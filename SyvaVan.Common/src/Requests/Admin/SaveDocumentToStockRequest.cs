using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to save a document to stock. It uses the same DocumentSaveDTO as the tray version.
    /// </summary>
    public sealed class SaveDocumentToStockRequest : SaveEntityRequest<DocumentSaveDTO>
    {
        #region Properties

        /// <summary>
        /// Mobile action on web (Edit, Save, AddBack). No action value for all other general use cases.
        /// </summary>
        public ActionTypeEnum Action { get; set; }

        #endregion
    }
}
