using System;
using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    /// <summary>
    /// The board of autoclaves at the top of the autoclave area; an autoclave is opened for
    /// loading or unloading from it.
    /// </summary>
    public interface IAutoclaveViewModel
    {
        DelegateCommand<Guid?> LoadUnloadAutoclaveCommand { get; }
    }
}
