using Agatha.Common;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for finding whether a certain instrument exists in a pack
    /// </summary>
    public sealed class CheckStockExistsInPackRequest : CheckEntityExistsInPackRequest { }
}
