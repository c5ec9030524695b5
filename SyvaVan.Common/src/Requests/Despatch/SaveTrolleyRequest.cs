/*
 * Sealed SaveEntityRequest carrying a TrolleyFullDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class SaveTrolleyRequest: SaveEntityRequest<TrolleyFullDTO>
    { }
}
