using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Transfer
{
    /// <summary>
    /// Check the return trolley contents for: Non trackable packs
    /// Note: IMPORTANT - Do NOT make this a GetEntityRequest since Agatha will check TransferPointWorkstationId when that checking was done from Client
    /// </summary>
    public class GetTrolleysWithNvalneNixablePacksRequest : CustomRequest
    {
        /// <summary>
        /// Null, not empty, unless set; it is left unsealed, unlike most requests here.
        /// </summary>
        public IList<Guid> TrolleyIds { get; set; }
    }
}
