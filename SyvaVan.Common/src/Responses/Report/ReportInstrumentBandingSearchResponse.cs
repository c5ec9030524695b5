using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged search results for instrument banding settings.
    /// </summary>
    public sealed class ReportInstrumentBandingSearchResponse : SearchEntityResponse<InstrumentBandingSettingHeaderDTO>
    {
    }
}
