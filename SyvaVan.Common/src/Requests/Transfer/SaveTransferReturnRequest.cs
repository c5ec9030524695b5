using SyvaVan.Common.TransferObjects.Transfer;
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Transfer
{
    /// <summary>
    /// TrolleyIds travels alongside the saved TransferReturnDTO and is null when omitted.
    /// </summary>
    public sealed class SaveTransferReturnRequest : SaveEntityRequest<TransferReturnDTO>
    {
        /// <summary>
        /// Optional - Trolleys that are not tracked are not validated in the web service but we still need to set their statuses in CSSD
        /// </summary>
        public IList<Guid> TrolleyIds { get; set; }
    }
}
