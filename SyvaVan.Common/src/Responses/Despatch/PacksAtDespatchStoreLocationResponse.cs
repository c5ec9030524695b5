/*
 * Adds to CustomResponse a Packs list of DespatchStoreLocationPackDTO, which is null until
 * assigned.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class PacksAtDespatchStoreLocationResponse : CustomResponse
    {
        public List<DespatchStoreLocationPackDTO> Packs { get; set; }
    }
}
