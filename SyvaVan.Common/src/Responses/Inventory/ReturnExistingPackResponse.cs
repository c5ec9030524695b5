/*
 * Returns ReturnPackHeaderDTO entries in ExistingPacks, a list that stays null until it is
 * assigned.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class ReturnExistingPackResponse : CustomResponse
    {
        public IList<ReturnPackHeaderDTO> ExistingPacks { get; set; }
    }
}
