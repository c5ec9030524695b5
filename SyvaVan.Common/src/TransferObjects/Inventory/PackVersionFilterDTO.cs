/*
 * A filter that narrows pack versions by a single optional id.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackVersionFilterDTO : FilterTransferObject
    {
        public Guid? Id { get; set; }
    }
}
