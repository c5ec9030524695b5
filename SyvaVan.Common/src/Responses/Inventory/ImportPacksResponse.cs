/*
 * Reports CountPacksAdded together with the AddedPackIds list of Guids on a non-sealed
 * CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System;
    using System.Collections.Generic;

    public class ImportPacksResponse : CustomResponse
    {
        public int CountPacksAdded { get; set; }

        public List<Guid> AddedPackIds { get; set; }
    }
}
