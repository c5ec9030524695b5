/*
 * Extends the pack header with who requested, implemented and operated a change, the reason for
 * it, and the item lines of that version.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackVersionDTO : PackHeaderDTO
    {
        public string ChangeRequestedBy { get; set; }
        public string ChangeImplementedBy { get; set; }
        public string ChangeReason { get; set; }
        public string ChangeOperator { get; set; }
        public List<PackItemDTO> Items { get; set; }
    }
}
