/*
 * List request with no fields, relying wholly on the GetEntityListRequest base.
 */
namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class GetTrolleyFKListRequest: GetEntityListRequest
    { }
}
