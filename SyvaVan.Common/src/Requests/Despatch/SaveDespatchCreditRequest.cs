/*
 * Sealed SaveEntityRequest carrying a DespatchCreditDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class SaveDespatchCreditRequest: SaveEntityRequest<DespatchCreditDTO>
    {}
}
