/*
 * Two scan responses: one returns the result of scanning a washer, the other the result of
 * scanning a washer cart.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class ScanWasherResponse : CustomResponse
    {
        public ScanWasherResultDTO ScanWasherResult { get; set; }
    }

    public sealed class ScanWasherCartResponse : CustomResponse
    {
        public ScanWasherCartResultDTO ScanWasherCartResult { get; set; }
    }
}
