/*
 * Adds one TrolleyResetDTO property, Trolley, to CustomResponse.
 */
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class TrolleyResetCheckResponse : CustomResponse
    {
        public TrolleyResetDTO Trolley { get; set; }
    }
}
