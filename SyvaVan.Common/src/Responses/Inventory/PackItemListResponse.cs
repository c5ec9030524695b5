/*
 * Carries a PackItemListDTO from the Despatch transfer objects via EntityResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Despatch;

    public sealed class PackItemListResponse : EntityResponse<PackItemListDTO>
    {
    }
}
