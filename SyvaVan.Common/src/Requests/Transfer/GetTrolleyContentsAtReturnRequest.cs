using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Transfer
{
    /// <summary>
    /// Checking the return trolley contents for: Non trackable packs
    /// </summary>
    public class GetTrolleyContentsAtReturnRequest : CustomRequest
    {
        /// <summary>
        /// Same shape as GetTrolleysWithNvalneNixablePacksRequest; it is null if unset.
        /// </summary>
        public IList<Guid> TrolleyIds { get; set; }
    }
}
