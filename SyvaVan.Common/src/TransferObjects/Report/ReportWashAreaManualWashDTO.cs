/*
 * Adds the wash process and a comment to the shared pack detail row.
 */
namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaManualWashDTO : ReportPackDetailDTO
    {
        public string Process { get; set; }
        public string Comment { get; set; }
    }
}
