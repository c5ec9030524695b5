/*
 * Search response of TrolleyHeaderDTO rows; TrolleyListResponse lists the same type.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class TrolleySearchResponse : SearchEntityResponse<TrolleyHeaderDTO>
    {
    }
}
