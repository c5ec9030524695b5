using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the theatre implant report.
    /// </summary>
    public sealed class ReportTheatreImplantResponse : SearchEntityResponse<ReportTheatreImplantPackDTO>
    {
    }
}
