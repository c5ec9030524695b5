/*
 * Returns NonConformanceStatusDTO entries in NonConformanceStatuses, a list that stays null until
 * it is assigned.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class ActiveNonConformanceResponse : CustomResponse
    {
        public IList<NonConformanceStatusDTO> NonConformanceStatuses { get; set; }
    }
}
