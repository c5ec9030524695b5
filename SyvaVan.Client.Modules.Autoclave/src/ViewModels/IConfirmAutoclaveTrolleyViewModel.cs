using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    /// <summary>
    /// Confirms the autoclave trolley whose packs are loaded into an autoclave.
    /// </summary>
    public interface IConfirmAutoclaveTrolleyViewModel
    {
        DelegateCommand OkCommand { get; }
    }
}
