/*
 * Holds the search criteria for listing decontamination records: a raised-date range, item and
 * description text with their match types, site, operator, codes, a quick-find text and transfer
 * points.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class DecontaminationFilterDTO : FilterTransferObject
    {
        /// <summary>
        /// Overrides the base flag to return true for every instance, so this filter cannot turn
        /// paging off.
        /// </summary>
        public override bool IsPagingRequired
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Both date bounds are nullable, so either one can be left unset.
        /// </summary>
        public Nullable<DateTime> DateRaisedFrom { get; set; }
        public Nullable<DateTime> DateRaisedTo { get; set; }
        public string ItemReference { get; set; }
        public string ItemDescription { get; set; }
        public ReportFilterTypeEnum ItemDescriptionFilterType { get; set; }
        public Nullable<Guid> SiteLocationId { get; set; }
        public FilterExclusionTypeEnum AdHocFilterType { get; set; }
        public Nullable<Guid> Operator { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string QuickFind { get; set; }
        /// <summary>
        /// Not initialised here, so it is null until assigned.
        /// </summary>
        public List<Guid> TransferPointIds { get; set; }
    }
}
