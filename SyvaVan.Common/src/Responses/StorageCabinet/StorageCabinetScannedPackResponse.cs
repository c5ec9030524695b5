/*
 * Returns the result of scanning a pack at a storage cabinet, with status fields.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.StorageCabinet
{
    public sealed class StorageCabinetScannedPackResponse : CustomResponse
    {
        public ScanPackStorageCabinetDTO ScanPackResult { get; set; }
    }
}
