/*
 * Menu entry contract with one command, ShowAutoclaveAreaCommand.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
	public interface IMenuItemViewModel
	{
		ICommand ShowAutoclaveAreaCommand { get; }
	}
}
