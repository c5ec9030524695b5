using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Full workstation record adding SLA, label and report size settings.
    /// </summary>
    public sealed class WorkstationFullDTO : WorkstationDTO
    {
        #region Properties

        /// <summary>
        /// SLA settings are nullable integers; null leaves each one unset.
        /// </summary>
        public int? SLADisplay { get; set; }

        public int? SLAJeopardy { get; set; }

        public int? SLAPeriod { get; set; }

        public int? SLATarget { get; set; }

        public int? SLATimeline { get; set; }

        /// <summary>
        /// Primary (test) label text.
        /// </summary>
        public string MainLabel { get; set; }

        /// <summary>
        /// Secondary label text.
        /// </summary>
        public string SecondaryLabel { get; set; }

        /// <summary>
        /// Label report width dimension measurment.
        /// </summary>
        public int ReportWidth { get; set; }

        /// <summary>
        /// Label report height dimension measurment.
        /// </summary>
        public int ReportHeight { get; set; }

        /// <summary>
        /// Nullable, so no stock area need be assigned.
        /// </summary>
        public System.Guid? StockAreaLocationId { get; set; }
        #endregion
    }
}
