/*
 * Load screen contract: two commands plus INavigationAware, so Prism navigation can pass it query
 * parameters.
 */
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;
using SyvaVan.Client.Modules.CrossModule.Services;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
	public interface IAutoclaveLoadViewModel: INavigationAware
	{
		ICommand ActiveAutoclavesCommand { get; }
		ICommand SetNoteTypeCommand { get; }
	}
}
