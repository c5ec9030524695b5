/*
 * Custom request carrying a list of DespatchTransportTrolleyDTO items; the list may be null or
 * empty.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class UnloadTrolleyRequest: CustomRequest
    {
        public List<DespatchTransportTrolleyDTO> Trolleys { get; set; }
    }
}
