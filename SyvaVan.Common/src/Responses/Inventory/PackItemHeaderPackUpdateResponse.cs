/*
 * Carries a PackItemHeaderPackUpdateDTO through EntityResponse and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackItemHeaderPackUpdateResponse : EntityResponse<PackItemHeaderPackUpdateDTO>
    {
    }
}
