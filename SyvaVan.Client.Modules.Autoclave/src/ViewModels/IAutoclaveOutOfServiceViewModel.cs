/*
 * Contract exposing a single OK command for the out-of-service dialog.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
	public interface IAutoclaveOutOfServiceViewModel
	{
		ICommand OKCommand { get; }
	}
}
