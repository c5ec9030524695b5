/*
 * Custom request assigning a list of pack ids to one transfer point store location id; the list is
 * null unless set.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class SetPackOffsiteStoreLocationRequest : CustomRequest
    {
        public Guid TransferPointStoreLocationId { get; set; }
        public IList<Guid> Packs { get; set; }
    }
}
