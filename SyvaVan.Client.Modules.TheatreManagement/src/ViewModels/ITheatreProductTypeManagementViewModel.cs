/*
 * Declares add and edit commands only, with no inherited base contract.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels 
{
	public interface ITheatreProductTypeManagementViewModel 
	{
		ICommand AddCommand { get; }
		ICommand EditCommand { get; }
		
	}
}
