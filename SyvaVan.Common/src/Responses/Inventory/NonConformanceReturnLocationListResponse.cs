/*
 * Returns NonConformanceReturnLocationDTO entries in ReturnStatuses, a list that stays null until
 * it is assigned.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class NonConformanceReturnLocationListResponse : CustomResponse
    {
        public IList<NonConformanceReturnLocationDTO> ReturnStatuses { get; set; }
    }
}
