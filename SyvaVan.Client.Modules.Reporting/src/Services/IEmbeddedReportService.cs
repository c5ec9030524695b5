namespace SyvaVan.Client.Modules.Reporting.Services
{
    /// <summary>
    /// Resolves a report name to the name of its embedded report definition (.rdlc).
    /// </summary>
    public interface IEmbeddedReportService
    {
        string GetReportPath(string reportName);
    }
}
