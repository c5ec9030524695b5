/*
 * EntityResponse over DespatchTrolleyPackDTO, sharing its payload with
 * DespatchTrolleyLoadResponse.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchTrolleyPackResponse : EntityResponse<DespatchTrolleyPackDTO>
    {
    }
}
