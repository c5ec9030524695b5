/*
 * Sealed list request with no parameters beyond GetEntityListRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetStoreLocationsForCurrentSettingRequest : GetEntityListRequest { }
}
