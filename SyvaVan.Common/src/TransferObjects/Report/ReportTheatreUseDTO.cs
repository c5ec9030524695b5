using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Represents a DTO for theatre records that show theatre usage when the pack is returned after sign-off by Batch Released Return to Transfer Point Job.
    /// </summary>
    public sealed class ReportTheatreUseDTO : ReportPackDetailDTO
    {
        #region Properties
        /// <summary>
        /// The return date is always set. DateUsedInTheatre is null when the pack has no recorded
        /// theatre use.
        /// </summary>
        public DateTime ReturnDate { get; set; }
        public string TheatreRecordFound { get; set; }
        public string TheatreName { get; set; }
        public string PatientRecordReference { get; set; }
        public string PatientRecordStatus { get; set; }
        public string PatientId { get; set; }
        public DateTime? DateUsedInTheatre { get; set; }
        #endregion
    }
}
