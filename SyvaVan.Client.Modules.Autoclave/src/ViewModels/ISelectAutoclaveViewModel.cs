/*
 * Contract for an autoclave selection dialog that exposes only an OK command.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
	public interface ISelectAutoclaveViewModel
	{
		ICommand OKCommand { get; }
	}
}
