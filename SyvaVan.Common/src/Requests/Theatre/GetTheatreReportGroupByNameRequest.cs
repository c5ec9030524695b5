namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Finds the theatre report group that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetTheatreReportGroupByNameRequest : CustomRequest
    {
        public string Name { get; set; }
    }
}
