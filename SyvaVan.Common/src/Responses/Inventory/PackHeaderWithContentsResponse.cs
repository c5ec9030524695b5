/*
 * Derives from EntityResponse over PackHeaderDTO and adds PackItems, a list of PackItemHeaderDTO
 * entries.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class PackHeaderWithContentsResponse : EntityResponse<PackHeaderDTO>
    {
        public IList<PackItemHeaderDTO> PackItems { get; set; }
    }
}
