/*
 * Two theatre bedside clean responses: one returns a pack scan result, the other carries only the
 * status fields.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreBedsideCleanScannedPackResponse : CustomResponse
    {
        public ScanPackTheatreBedsideCleanDTO ScanPackResult { get; set; }
    }

    public sealed class TheatreBedsideCleanResponse : EmptyResponse
    {
    }
}
