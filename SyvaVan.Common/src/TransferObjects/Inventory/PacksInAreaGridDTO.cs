/*
 * Holds one grid row for a pack in an area, including its type name, lock and priority, position,
 * last scan and its entry and elapsed time in the area.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PacksInAreaGridDTO : TransferObject
    {
        public string Description { get; set; }

        public string GIAI { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string PackItemType { get; set; }

        /// <summary>
        /// The type is carried both as a string and as a nullable LookupNameEnum.
        /// </summary>
        public LookupNameEnum? PackItemTypeName { get; set; }

        public bool IsLocked { get; set; }

        public PackPriorityEnum CurrentPackPriority { get; set; }

        public string Position { get; set; }

        public string LastOperator { get; set; }

        public DateTime? LastScanned { get; set; }

        public DateTime? CurrentAreaEntryTime { get; set; }

        /// <summary>
        /// Elapsed time is its own value; this class does not compute it from CurrentAreaEntryTime.
        /// </summary>
        public TimeSpan? CurrentAreaElapsedTime { get; set; }
    }
}
