using System;
using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    /// <summary>
    /// The board of autoclave trolleys in the autoclave area; a trolley is opened for loading
    /// from it.
    /// </summary>
    public interface IAutoclaveTrolleysViewModel
    {
        DelegateCommand<Guid?> LoadUnloadAutoclaveTrolleyCommand { get; }
    }
}
