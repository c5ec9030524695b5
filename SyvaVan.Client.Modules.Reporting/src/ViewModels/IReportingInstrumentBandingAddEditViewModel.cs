using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    /// <summary>
    /// The reporting instrument banding add edit screen, as its view imports it.
    /// </summary>
    public interface IReportingInstrumentBandingAddEditViewModel : IAddEditViewModel<InstrumentBandingSettingFullDTO>
    {
    }
}
