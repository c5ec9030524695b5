using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to add a new video to a Container
    /// </summary>
    public sealed class AddVideoToTrayRequest : SaveEntityRequest<VideoSaveDTO>
    {
        #region Properties

        /// <summary>
        /// Mobile action on web (Edit, Save, AddBack). No action value for all other general use cases.
        /// </summary>
        public ActionTypeEnum Action { get; set; }

        #endregion
    }
}
