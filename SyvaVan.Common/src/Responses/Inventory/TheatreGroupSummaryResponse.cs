/*
 * Returns TheatreGroupSummaryDTO entries in Summary, a list that stays null until it is assigned.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    public class TheatreGroupSummaryResponse : CustomResponse
    {
        public IList<TheatreGroupSummaryDTO> Summary { get; set; }
    }
}
