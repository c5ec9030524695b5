/*
 * Gives the criteria for searching trolleys: site and current transfer point, text fields, ids to
 * skip, the active module, several inclusion switches, and status lists to include or exclude.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object for the FILTERING, PAGING and SORTING of rich-object Trolleys
    /// </summary>
    public sealed class TrolleyFilterDTO : FilterTransferObject
    {
        #region Public Properties

        /// <summary>
        /// This getter-only override always returns true, so this filter can never turn paging off.
        /// </summary>
        public override bool IsPagingRequired { get { return true; } }

        public bool IncludeInactive { get; set; }

        public Guid? SiteLocationId { get; set; }

        public Guid? CurrentTransferPointId { get; set; }

        public string Description { get; set; }

        public string DisplayName { get; set; }

        public string SearchText { get; set; }

        /// <summary>
        /// This list and both status lists may be null, and nothing here checks that an id or
        /// status appears in only one of them.
        /// </summary>
        public List<Guid> IdsToExclude { get; set; }

        public ModuleEnum? ActiveModule { get; set; }

        /// <summary>
        /// Each switch defaults to false when a filter is created.
        /// </summary>
        public bool IncludeEmptyLoadableTrolleys { get; set; }

        public bool IncludeLoadedDespatchTrolleys { get; set; }

        public bool ExcludeInTransitTrollies { get; set; }

        public bool SearchOwnerAndCurrentSites { get; set; }
        
        public bool IsEmptyByContent { get; set; }

        public List<TrackedEntityStatusEnum> StatusListInclude { get; set; }

        public List<TrackedEntityStatusEnum> StatusListExclude { get; set; }

        #endregion
    }
}
