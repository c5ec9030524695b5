namespace SyvaVan.Common.Requests.Requests
{
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Request object for Save
    /// </summary>
    public sealed class SaveReportInstrumentBandingRequest : SaveEntityRequest<InstrumentBandingSettingFullDTO>
    {
    }
}
