namespace SyvaVan.Client.Modules.Printing.Services
{
    /// <summary>
    /// Resolves a report name to the name of its embedded report definition (.rdlc).
    /// </summary>
    public interface IEmbeddedPrintService
    {
        string GetReportPath(string reportName);
    }
}
