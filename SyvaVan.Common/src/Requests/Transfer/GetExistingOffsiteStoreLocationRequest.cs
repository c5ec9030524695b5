/*
 * Custom request that sends a whole OffsiteStoreLocationDTO rather than just an id.
 */
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Common.Requests.Transfer
{
    public sealed class GetExistingOffsiteStoreLocationRequest : CustomRequest
    {
        public OffsiteStoreLocationDTO StoreLocation { get; set; }
    }
}
