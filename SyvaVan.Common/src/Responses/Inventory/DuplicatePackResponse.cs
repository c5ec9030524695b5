/*
 * Derives from EntityResponse over PackDuplicateOptionsDTO and adds PackIds, a list of Guids that
 * stays null until assigned.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using System;
    using System.Collections.Generic;

    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class DuplicatePackResponse : EntityResponse<PackDuplicateOptionsDTO>
    {
        public IList<Guid> PackIds { get; set; }
    }
}
