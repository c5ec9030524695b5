/*
 * Exposes one get-only command that opens the reporting area.
 */
namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    using System.Windows.Input;

    public interface IMenuItemViewModel
    {
        ICommand ShowReportingAreaCommand { get; }
    }
}
