namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The stock links report screen, as its view imports it.
    /// </summary>
    public interface IStockLinksReportViewModel
    {
    }
}
