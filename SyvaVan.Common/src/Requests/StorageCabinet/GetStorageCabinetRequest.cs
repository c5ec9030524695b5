using Agatha.Common;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Request to get a StorageCabinet
    /// </summary>
    public sealed class GetStorageCabinetRequest : GetEntityRequest
    {
    }
}
