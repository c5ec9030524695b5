/*
 * Holds one row of a pack priority grid: pack codes and description, item type as text and as an
 * optional enum, lock state, current priority, position, last operator and scan time, and a
 * comment.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PriorityGridDTO : TransferObject
    {
        public string Description { get; set; }
        public string GIAI { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string PackItemType { get; set; }
        public LookupNameEnum? PackItemTypeName { get; set; }
        public bool IsLocked { get; set; }
        public PackPriorityEnum CurrentPackPriority { get; set; }
        public string Position { get; set; }
        public string LastOperator { get; set; }
        /// <summary>
        /// Nullable, so it can be left unset.
        /// </summary>
        public DateTime? LastScanned { get; set; }
        public string Comment { get; set; }
    }
}
