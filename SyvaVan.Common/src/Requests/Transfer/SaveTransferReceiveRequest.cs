/*
 * Saves a TransferReceiveDTO and also lists the trolley ids to empty; that list is null unless the
 * caller sets it.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class SaveTransferReceiveRequest : SaveEntityRequest<TransferReceiveDTO>
    {
        public IList<Guid> TrolleysToEmpty { get; set; }
    }
}
