using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Reply returning an instrument banding setting with full detail.
    /// </summary>
    public sealed class ReportInstrumentBandingResponse : EntityResponse<InstrumentBandingSettingFullDTO>
    {
    }
}
