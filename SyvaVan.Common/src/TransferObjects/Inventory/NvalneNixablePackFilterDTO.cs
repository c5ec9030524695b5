/*
 * Filter for listing packs by status, processing site, washer and cycle. Paging is always on for
 * this filter.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    // DTO for getting List of Pack in NvalneNixableWasher/Autoclave 
    public sealed class NvalneNixablePackFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// A fixed true that cannot be changed per request.
        /// </summary>
        public override bool IsPagingRequired{ get { return true; } }
        /// <summary>
        /// An array of statuses; it is null until a caller assigns one.
        /// </summary>
        public TrackedEntityStatusEnum[] StatusToInclude { get; set; }
        public Guid ProcessingSiteId { get; set; }
        /// <summary>
        /// The nullable flags can be left null rather than being set to true or false.
        /// </summary>
        public bool? IsChild { get; set; }
        public bool SinglesOnly { get; set; }
        public Guid? WasherId { get; set; }
        public long? CycleNumber { get; set; }
        public bool? IsManualWash { get; set; }
    }
}
