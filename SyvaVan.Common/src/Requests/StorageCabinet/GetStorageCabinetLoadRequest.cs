using System;
using Agatha.Common;
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Request  for getting a StorageCabinetLoad
    /// </summary>    
    public sealed class GetStorageCabinetLoadRequest : GetEntityRequest
    {
        /// <summary>
        /// Is this a refresh of data
        /// </summary>
        public Boolean isRefresh { get; set; }
         
    }
}
