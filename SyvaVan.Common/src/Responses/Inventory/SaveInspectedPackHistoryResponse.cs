/*
 * Returns PackInspectionDTO entries in Packs, a list that stays null until it is assigned.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class SaveInspectedPackHistoryResponse : CustomResponse
    {
        public IList<PackInspectionDTO> Packs { get; set; }
    }
}
