/*
 * Returns the result of scanning a storage cabinet area, with the shared status fields.
 */
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Responses.StorageCabinet
{
    public sealed class ScanStorageCabinetAreaResponse : CustomResponse
    {
        public ScanStorageCabinetResultDTO ScanStorageCabinetResult { get; set; }
    }
}
