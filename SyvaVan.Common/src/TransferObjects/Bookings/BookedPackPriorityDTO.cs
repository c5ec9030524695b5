/*
 * Defines the request and result shapes for a booked-pack priority list. The filter narrows by
 * site location, tracked status area and a list of statuses to include. Each pack becomes one row
 * with time-remaining text and status, and a summary holds three item counts. None of the types
 * holds logic.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Bookings
{
    public sealed class BookedPackPriorityFilterDTO : FilterTransferObject
    {
        public Guid? SiteLocationId { get; set; }

        public TrackedStatusAreaEnum StatusArea { get; set; }

        /// <summary>
        /// Not initialised, so it is null until a caller assigns a list.
        /// </summary>
        public List<TrackedEntityStatusEnum> StatusToInclude { get; set; }
    }

    public class BookedPackPriorityDTO : TransferObject
    {
        public Boolean IsLocked { get; set; }

        /// <summary>
        /// Time remaining is carried twice, as display text and as a TimeRemainingStatusEnum, once
        /// for the current area and once for the total below.
        /// </summary>
        public String TimeRemainingInAreaString { get; set; }

        public TimeRemainingStatusEnum TimeReminingStatus { get; set; }

        public String TotalTimeRemainingString { get; set; }

        public TimeRemainingStatusEnum TotalTimeReminingStatus { get; set; }

        public String UniqueCode { get; set; }

        public String UserCode { get; set; }

        public String Description { get; set; }

        public String GIAI { get; set; }

        public String PackItemType { get; set; }

        /// <summary>
        /// Priority is text while PriorityEnum is nullable, so a row can carry priority text with
        /// no enum value.
        /// </summary>
        public String Priority { get; set; }

        public PackPriorityEnum? PriorityEnum { get; set; }

        public String Operator { get; set; }

        public DateTime? LastScannedDate { get; set; }

        public String TransferPoint { get; set; }

        public String Position { get; set; }

        public String Location { get; set; }

        public String Comment { get; set; }
    }

    public class BookedPackPrioritySummaryDTO : TransferObject
    {
        public int NumberOfItemsValneNix { get; set; }

        public int NumberOfItemsOverdue { get; set; }

        public int NumberOfItemsInJeopardy { get; set; }
    }
}
