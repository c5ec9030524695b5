using System;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    ///     <para>Retrieves a list of pack images...
    ///     ...and contains only the values that are required for client side caching and performance</para>
    /// </summary>
    public sealed class GetPackImagesThumbnailRequest : CustomRequest
    {
        #region Properties

        /// <summary>
        /// The pack id
        /// </summary>
        public Guid PackId { get; set; }

        #endregion
    }
}
