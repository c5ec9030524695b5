/*
 * Four commands that the extra process view binds to, with no navigation callbacks.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
	public interface IAutoclaveExtraProcessViewModel
	{
		ICommand CancelExtraProcessCommand { get; }
		ICommand CycleDecreaseCommand { get; }
		ICommand CycleIncreaseCommand { get; }
		ICommand AddPrintoutImageCommand { get; }
	}
}
