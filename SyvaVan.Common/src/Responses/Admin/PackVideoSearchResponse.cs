/*
 * Search response whose result rows are PackVideoDTO items, adding nothing beyond the base.
 */
using SyvaVan.Common.TransferObjects.Inventory;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class PackVideoSearchResponse : SearchEntityResponse<PackVideoDTO>
    {     
    }
}
