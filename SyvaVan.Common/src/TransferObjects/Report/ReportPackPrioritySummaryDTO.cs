/*
 * Carries one pack's priority summary: its codes, description and speciality, its counts of
 * temporary and permanent priorities, and its default transfer point.
 */
namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackPrioritySummaryDTO : TransferObject
    {
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string Speciality { get; set; }
        public int NoOfTempPriority { get; set; }
        public int NoOfPermPriority { get; set; }

        public string DefaultTransferPoint { get; set; }
    }
}
