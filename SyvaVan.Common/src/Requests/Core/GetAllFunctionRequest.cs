/*
 * List request with no fields of its own, only the GetEntityListRequest base.
 */
namespace SyvaVan.Common.Requests.Core
{
    public sealed class GetAllFunctionRequest: GetEntityListRequest
    {}
}
