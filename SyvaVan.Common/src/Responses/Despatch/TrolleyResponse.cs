/*
 * EntityResponse specialised to TrolleyFullDTO, declaring no members.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class TrolleyResponse : EntityResponse<TrolleyFullDTO>
    {
    }
}
