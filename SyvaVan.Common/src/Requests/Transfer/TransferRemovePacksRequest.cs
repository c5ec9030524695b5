/*
 * Custom request carrying a list of entity ids to remove, null unless set.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class TransferRemovePacksRequest : CustomRequest
    {
        public IList<Guid> EntityIds { get; set; }
    }
}
