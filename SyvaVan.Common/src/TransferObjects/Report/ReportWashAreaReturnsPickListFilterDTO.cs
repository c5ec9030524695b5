/*
 * Gathers the criteria for the returns pick list: date and time bounds, a description match, a
 * consolidation flag with a separator character, statuses, return transfer points, sites and
 * specialities, and three stage flags.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaReturnsPickListFilterDTO : ReportFilterTransferObject
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public TimeSpan? TimeFrom { get; set; }
        public TimeSpan? TimeTo { get; set; }
        public long? TimeFromTicks { get; set; }
        public long? TimeToTicks { get; set; }
        public string Description { get; set; }
        public ReportFilterTypeEnum DescriptionFilterType { get; set; }
        public bool IsConsolidated { get; set; }
        /// <summary>
        /// SeparatorChar is a char, so when not set it holds '\0' rather than a printable
        /// character.
        /// </summary>
        public char SeparatorChar { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }
        public List<Guid> ReturnTransferPointIds { get; set; }
        public List<Guid> ProcessingSiteIds { get; set; }
        public List<Guid> SpecialityIds { get; set; }
        public bool IsReceivedInReturn { get; set; }
        public bool IsReturnedFromTransferLoc { get; set; }
        public bool IsLoadedIntoWasher { get; set; }
    }
}
