/*
 * Extends the despatch trolley search view model, filtered by TrolleyFilterDTO and listing
 * TrolleyHeaderDTO rows, with commands to add, edit, filter, print barcodes and reset trolleys.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
	public interface IDespatchTrolleyManagementViewModel : ISearchResultsViewModel<TrolleyFilterDTO, TrolleyHeaderDTO>
	{
		#region Commands

		ICommand AddCommand { get; }
		
        ICommand EditCommand { get; }
        
        ICommand FilterCommand { get; }
		
        ICommand PrintBarcodeCommand { get; }

		ICommand ResetTrolleyCommand { get; }
		#endregion
	}
}
