/*
 * Returns the list result of loading a washer by trolley, alongside the shared status fields.
 */
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Responses.Washer
{
    public sealed class WasherLoadByTrolleyResponse : CustomResponse
    {
        public ScanPackWasherLoadTrolleyListDTO Results { get; set; }
    }
}
