/*
 * Custom request with no fields; the type alone selects the operation.
 */
namespace SyvaVan.Common.Requests.Core
{
    public sealed class GetSystemSettingUpdateRequest: CustomRequest
    {}
}
