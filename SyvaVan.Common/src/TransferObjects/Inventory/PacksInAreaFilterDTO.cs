/*
 * Holds the criteria for a paged packs-in-area search: quick find, single-field text matches, id
 * lists for type, speciality, transfer point and despatch store location, one site and the
 * statuses to include.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
    public sealed class PacksInAreaFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Returns true, so paging cannot be turned off for this filter.
        /// </summary>
        public override bool IsPagingRequired
        {
            get
            {
                return true;
            }
        }

        public string QuickFind { get; set; }

        public string Description { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public List<Guid> PackItemTypeIds { get; set; }

        public List<Guid> SpecialityIds { get; set; }

        public List<Guid> TransferPointIds { get; set; }

        public List<Guid> DespatchStoreLocationIds { get; set; }

        /// <summary>
        /// Not nullable, so a site left unset arrives as Guid.Empty.
        /// </summary>
        public Guid SiteLocationId { get; set; }

        /// <summary>
        /// Statuses to include; how null or empty is handled is decided where the filter is read.
        /// </summary>
        public List<TrackedEntityStatusEnum> PackStatusToInclude { get; set; }
    }
}
