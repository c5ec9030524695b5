using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Base for fetches of the default image of a stock item; each subclass fixes ItemType.
    /// </summary>
    public abstract class GetImageForStockRequest : CustomRequest
    {
        /// <summary>
        /// The item type (image, document, video)
        /// </summary>
        public abstract ImageAndDocumentTypeEnum ItemType { get; }

        public List<Guid> StockIdList { get; set; }
    }
}
