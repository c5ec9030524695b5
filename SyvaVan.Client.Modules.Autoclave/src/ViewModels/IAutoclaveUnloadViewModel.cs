/*
 * Unload screen contract: three commands, including adding a printout image, plus Prism navigation
 * callbacks.
 */
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
	public interface IAutoclaveUnloadViewModel : INavigationAware
	{
		ICommand ActiveAutoclavesCommand { get; }
		ICommand SetNoteTypeCommand { get; }
		ICommand AddPrintoutImageCommand { get; }

	}
}
