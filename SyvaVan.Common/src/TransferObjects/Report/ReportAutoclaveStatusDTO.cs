using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO for the Autoclave Status Report
    /// </summary>
    public sealed class ReportAutoclaveStatusDTO : TransferObject
    {
        #region Properties

        /// <summary>
        /// Date the autoclave load or Cancel event occurred
        /// </summary>
        public DateTime LoadDate { get; set; }

        /// <summary>
        /// Date the autoclave unloaded or Cancel occur
        /// </summary>
        public DateTime? UnloadDate { get; set; }

        /// <summary>
        /// Autoclave unit name
        /// </summary>
        public string AutoclaveName { get; set; }

        /// <summary>
        /// Autoclave cycle number - Fail = 0 Autoclave name_cycle number
        /// </summary>
        public int Cycle { get; set; }

        /// <summary>
        /// Name of the autoclave operator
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
        /// Lot number or Batch number of autoclave
        /// </summary>
        public string LotBatchNumber { get; set; }

        /// <summary>
        /// Load, Inflate, Deflate, Steri etc
        /// </summary>
        public string Process { get; set; }

        /// <summary>
        /// Name of the autoclave operator who performed the load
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
