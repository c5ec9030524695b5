/*
 * Custom request wrapping one ScanRequestDTO for looking up a pack during a theatre bedside clean.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Theatre
{
    public sealed class GetPackForTheatreBedsideCleanRequest : CustomRequest
    {
        public ScanRequestDTO ScanRequest { get; set; }
    }
}
