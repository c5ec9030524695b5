namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The barcode book report screen, as its view imports it.
    /// </summary>
    public interface IBarcodeBookReportViewModel
    {
    }
}
