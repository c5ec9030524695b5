/*
 * List response, not entity response, of DespatchReceiveDTO items.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchReceiveResponse : EntityListResponse<DespatchReceiveDTO>
    {
    }
}
