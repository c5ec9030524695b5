/*
 * Search response of TrolleyResetDTO rows, the type TrolleyResetCheckResponse holds singly.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class TrolleyResetSearchResponse : SearchEntityResponse<TrolleyResetDTO>
    {
    }
}
