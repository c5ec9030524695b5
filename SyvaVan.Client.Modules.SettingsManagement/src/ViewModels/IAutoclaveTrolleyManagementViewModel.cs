/*
 * Adds add, edit and display-order commands to the autoclave trolley search screen, whose filter
 * and result types come from ISearchResultsViewModel.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
	public interface IAutoclaveTrolleyManagementViewModel : ISearchResultsViewModel<AutoclaveTrolleyFilterDTO, AutoclaveTrolleyHeaderDTO> 
	{
		#region Commands

		ICommand AddCommand { get; }
		ICommand EditCommand { get; }
        ICommand DisplayOrderCommand { get; }
		#endregion
	}
}
