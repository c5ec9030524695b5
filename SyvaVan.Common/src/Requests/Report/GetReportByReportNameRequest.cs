namespace SyvaVan.Common.Requests.Report
{
    /// <summary>
    /// Fetches the report template that has the given name.
    /// </summary>
    public sealed class GetReportByReportNameRequest : CustomRequest
    {
        public string Name { get; set; }
    }
}
