/*
 * Carries a LookupHeaderDTO from the Admin transfer objects via EntityResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Admin;

    public sealed class PackWashMethodResponse : EntityResponse<LookupHeaderDTO>
    {
    }
}
