/*
 * Adds edit, add and filter commands to a hospital search view model built on HospitalFilterDTO
 * and HospitalHeaderDTO.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    public interface IHospitalManagementViewModel : ISearchResultsViewModel<HospitalFilterDTO, HospitalHeaderDTO>
	{
		ICommand EditCommand { get; }

		ICommand AddCommand { get; }
		
		ICommand FilterCommand { get; }
	}
}
