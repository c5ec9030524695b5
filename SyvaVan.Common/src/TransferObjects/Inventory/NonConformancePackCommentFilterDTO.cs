/*
 * Filters the paged comments of one pack non-conformance.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class NonConformancePackCommentFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Returns true for every instance, so paging is always requested.
        /// </summary>
        public override bool IsPagingRequired
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Nullable, so it can be left unset.
        /// </summary>
        public Guid? PackNonConformanceId { get; set; }
    }
}
