/*
 * List response of TrolleyHeaderDTO items; TrolleySearchResponse searches the same row type.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class TrolleyListResponse : EntityListResponse<TrolleyHeaderDTO>
    {
    }
}
