/*
 * Exposes one get-only command that removes a filter.
 */
namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    using System.Windows.Input;

    public interface IReportRemoveFilterViewModel
    {
        ICommand RemoveCommand { get;  }
    }
}
