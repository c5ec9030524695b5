/*
 * Filter for transfer point searches, combining text filters, optional id filters and an inactive
 * switch, and always asking for paging.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Admin
{
    public sealed class TransferPointFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Fixed to true, so this filter cannot turn paging off.
        /// </summary>
        public override bool IsPagingRequired
        {
            get { return true; }
        }

        public bool IncludeInactive { get; set; }

        public string Location { get; set; }

        public Guid? CostCentreId { get; set; }

        public Guid? BudgetHolderId { get; set; }

        public Guid? LevelOneId { get; set; }

        public Guid? LevelTwoId { get; set; }

        public Guid? SiteLocationId { get; set; }

        public string GlobalLocationNumber { get; set; }
    }
}
