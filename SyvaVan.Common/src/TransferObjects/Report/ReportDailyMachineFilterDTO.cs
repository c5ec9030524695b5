/*
 * Criteria for the daily machine report: a date range, an optional site location, a machine type
 * and a list of statuses.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDailyMachineFilterDTO : ReportFilterTransferObject
    {
        #region Properties

        /// <summary>
        /// Not nullable, so an unset bound reads DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public Nullable<Guid> SiteLocationId { get; set; }
        public TrackedEntityTypeEnum MachineType { get; set; }
        public List<TrackedEntityStatusEnum> StatusList { get; set; }

        #endregion Properties
    }
}
