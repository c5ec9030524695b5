/*
 * List request with no fields, told apart from GetAllFunctionRequest only by type.
 */
namespace SyvaVan.Common.Requests.Core
{
    public sealed class GetAllActiveFunctionRequest : GetEntityListRequest
    { }
}
