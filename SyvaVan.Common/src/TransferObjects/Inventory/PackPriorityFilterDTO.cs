/*
 * Filter criteria for packs by priority, status, site location, module and lock state.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackPriorityFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// A shared static set holding the Temporary and Permanent priorities, ready to assign to
        /// PackPriority.
        /// </summary>
        public static readonly PackPriorityEnum[] PriorityNotNone =
        {
            PackPriorityEnum.Temporary,
            PackPriorityEnum.Permanent
        };
        public PackPriorityEnum[] PackPriority { get; set; }
        public List<TrackedEntityStatusEnum> PackStatus { get; set; }
        public Guid? SiteLocationId { get; set; }
        public bool ExcludeLockedPacks { get; set; }
        public ModuleEnum? Module { get; set; }
    }
}
