/*
 * Carries a PackIdDTO through EntityResponse and declares no members of its own.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackByDescriptionResponse : EntityResponse<PackIdDTO>
    {
    }
}
