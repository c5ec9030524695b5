/*
 * List request with no fields, relying wholly on the GetEntityListRequest base.
 */
namespace SyvaVan.Common.Requests.Core
{
    public sealed class GetAvailableLicenceRequest: GetEntityListRequest
    { }
}
