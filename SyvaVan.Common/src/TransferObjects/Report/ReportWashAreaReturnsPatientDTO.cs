/*
 * Adds the patient reference, its status and the transfer point name to the shared pack detail
 * row.
 */
namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaReturnsPatientDTO : ReportPackDetailDTO
    {
        public string PatientRef { get; set; }
        public string PatientRefStatus { get; set; }
        public string TransferPointName { get; set; }
    }
}
