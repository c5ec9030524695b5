using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to save a document to a tray. Action is left at its default value unless the call is
    /// a mobile action.
    /// </summary>
    public sealed class SaveDocumentToTrayRequest : SaveEntityRequest<DocumentSaveDTO>
    {
        #region Properties

        /// <summary>
        /// Mobile action on web (Edit, Save, AddBack). No action value for all other general use cases.
        /// </summary>
        public ActionTypeEnum Action { get; set; }

        #endregion
    }
}
