namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The stock multi links report screen, as its view imports it.
    /// </summary>
    public interface IStockMultiLinksReportViewModel
    {
    }
}
