/*
 * EntityResponse over DespatchStoreLocationDTO, declaring no members.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchStoreLocationResponse : EntityResponse<DespatchStoreLocationDTO>
    {
    }
}
