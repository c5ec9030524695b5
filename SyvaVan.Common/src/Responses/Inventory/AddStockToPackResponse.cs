/*
 * Derives from EmptyResponse and declares no members of its own.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    public sealed class AddStockToPackResponse : EmptyResponse
    {
    }
}
