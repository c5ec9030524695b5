using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO for the Wash Area Status Report
    /// </summary>
    public sealed class ReportWashAreaStatusDTO : TransferObject
    {
        #region Properties

        /// <summary>
        /// Date the washer load or Cancel event occurred
        /// </summary>
        public DateTime LoadDate { get; set; }

        /// <summary>
        /// Date the washer unloaded or Cancel occur
        /// </summary>
        public DateTime? UnloadDate { get; set; }

        /// <summary>
        /// Washer unit name
        /// </summary>
        public string WasherName { get; set; }

        /// <summary>
        /// Washer cycle number
        /// </summary>
        public int Cycle { get; set; }

        /// <summary>
        /// Name of the washer operator
        /// </summary>
        public string OperatorName { get; set; }

        /// <summary>
        /// Notes taken from event
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// C - for cancel, F - fail, L - for load R - pass or unload
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// Lot number or Batch number of washer
        /// </summary>
        public string LotBatchNumber { get; set; }

        /// <summary>
        /// Load, Inflate, Deflate, Steri etc
        /// </summary>
        public string Process { get; set; }

        /// <summary>
        /// Name of the washer operator who performed the load
        /// </summary>
        public string LoadOperatorName { get; set; }

        /// <summary>
        /// Duration of the load
        /// </summary>
        public int DurationHours { get; set; }

        /// <summary>
        /// Duration of the load
        /// </summary>
        public int DurationMinutes { get; set; }

        #endregion Properties
    }
}
