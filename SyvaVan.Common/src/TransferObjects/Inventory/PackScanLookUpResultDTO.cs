/*
 * Holds what a pack scan lookup returns: the pack's codes, description, type, priority, default
 * transfer point, last scan time and operator, current site and position.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class PackScanLookUpResultDTO : TransferObject
    {
        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public string Description { get; set; }

        public string PackItemType { get; set; }

        public PackPriorityEnum CurrentPackPriority { get; set; }

        public string DefaultTransferPoint { get; set; }

        /// <summary>
        /// Nullable, so a pack that has never been scanned can have no time.
        /// </summary>
        public DateTime? LastScanned { get; set; }

        public string LastOperator { get; set; }

        public string CurrentSite { get; set; }

        public string Position { get; set; }
    }
}
