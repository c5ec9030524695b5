/*
 * Custom request carrying a list of ActiveChamberPackDTO items to add; the list is null until set.
 */
using SyvaVan.Common.TransferObjects.Washer;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class AddPacksToActiveChamberRequest : CustomRequest
    {
        public IList<ActiveChamberPackDTO> Packs { get; set; }
    }
}
