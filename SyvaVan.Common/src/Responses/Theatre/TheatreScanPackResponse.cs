/*
 * Returns the result of scanning a pack in a theatre, with status fields.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreScanPackResponse : CustomResponse
    {
        public ScanPackTheatreDTO ScanPackResult { get; set; }
    }
}
