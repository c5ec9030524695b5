/*
 * Holds the criteria for searching pack videos by one pack id or a list of them, the pack codes
 * and description, and the title.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackVideoFilterDTO : FilterTransferObject
    {
        public Guid? PackId { get; set; }
        public List<Guid> PackIds { get; set; }
        public string PackUniqueCode { get; set; }
        public string PackUserCode { get; set; }
        public string PackDescription { get; set; }
        public string Title { get; set; }
    }
}
