/*
 * Filters theatre group summary items by one group id and a list of tracked statuses.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    using System;
    using System.Collections.Generic;
    using FluentValidation;
    using SyvaVan.Common.Enums;

    /// <summary>
    /// Filter DataTransferObject for TheatreGroupSummaryItemDTO.
    /// </summary>
    ///	<param name="TheatreItemGroupId">IN: TheatreItemGroupId.</param>
    public class TheatreGroupSummaryItemFilterDTO : FilterTransferObject
    {
        public TheatreGroupSummaryItemFilterDTO()
        {
            // Statuses starts as an empty list, so callers can add to it without a null check. The
            // public setter can still replace it, even with null.
            Statuses = new List<TrackedEntityStatusEnum>();
        }

        #region Properties

        /// <summary>
        /// Non-nullable, so it is Guid.Empty when not set.
        /// </summary>
        public Guid TheatreItemGroupId { get; set; }
        public IList<TrackedEntityStatusEnum> Statuses { get; set; }
        #endregion
    }
}
