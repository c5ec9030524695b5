using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve a media image with attributes specified by class params
    /// formatted and optimised for webclient use.
    /// </summary>
    public class GetStockMediaImageRequest : CustomRequest
    {
        #region Properties
        /// <summary>
        /// The id of the image required
        /// </summary>
        public Guid ImageId { get; set; }

        /// <summary>
        /// Whether the image is retrieved in full size
        /// </summary>
        public bool IgnoreResizeOption { get; set; }

        #endregion
    }
}
