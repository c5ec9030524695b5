/*
 * Carries a PackDuplicateOptionsDTO, without the PackIds list that DuplicatePackResponse adds.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackForDuplicateResponse : EntityResponse<PackDuplicateOptionsDTO>
    {
    }
}
