using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the despatch instrument banding report.
    /// </summary>
    public sealed class ReportDespatchInstrumentBandingResponse : SearchEntityResponse<ReportDespatchInstrumentBandingDTO>
    {
    }
}
