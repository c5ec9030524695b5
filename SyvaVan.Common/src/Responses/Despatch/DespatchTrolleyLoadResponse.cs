/*
 * EntityResponse over DespatchTrolleyPackDTO, the same payload DespatchTrolleyPackResponse uses.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchTrolleyLoadResponse : EntityResponse<DespatchTrolleyPackDTO>
    {
    }
}
