namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO for the IAP Process Report
    /// </summary>
    public sealed class ReportIAPProcessDTO : ReportPackDetailDTO
    {
        /// <summary>
        /// The description of the Pack's Pack Category
        /// </summary>
        public string PackCategory { get; set; }

        /// <summary>
        /// The type of the process
        /// </summary>
        public string ProcessType { get; set; }

        /// <summary>
        /// The length of the process
        /// </summary>
        public string ProcessDuration { get; set; }

        /// <summary>
        /// The length of the process in minutes
        /// </summary>
        public long ProcessDurationMinutes { get; set; }
    }
}
