/*
 * Derives from SearchEntityResponse with PackItemHeaderHeaderDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class SearchPackItemHeaderUsedResponse : SearchEntityResponse<PackItemHeaderHeaderDTO>
    {
        
    }
}
