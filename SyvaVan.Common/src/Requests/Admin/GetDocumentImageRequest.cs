using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Base for fetches of the default image or document of a tray; each subclass fixes ItemType.
    /// </summary>
    public abstract class GetDocumentImageRequest : CustomRequest
    {
        /// <summary>
        /// The item type (image, document, video)
        /// </summary>
        public abstract ImageAndDocumentTypeEnum ItemType { get; }

        public List<Guid> TrayIdList { get; set; }
    }
}
