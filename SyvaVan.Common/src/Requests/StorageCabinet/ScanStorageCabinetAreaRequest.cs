/*
 * Entity request that adds a scanned code string to GetEntityRequest's inherited members.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    public sealed class ScanStorageCabinetAreaRequest : GetEntityRequest
    {
        public string ScannedCode { get; set; }
    }
}
