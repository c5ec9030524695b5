using Agatha.Common;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Request  for get a storage cabinet extra process
    /// </summary>    
    public sealed class GetStorageCabinetExtraProcessRequest : GetEntityRequest
    {
    }
}
