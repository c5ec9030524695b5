using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    /// <summary>
    /// Picks, by scan or from the list, the autoclave trolley to load an autoclave from.
    /// </summary>
    public interface ISelectAutoclaveTrolleyViewModel
    {
        DelegateCommand ConfirmAutoclaveTrolleyCommand { get; }
        ICommand DoScan { get; }
    }
}
