/*
 * Exposes a single edit command on top of a search over site locations filtered by
 * SiteLocationFilterDTO.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
	public interface IGeneralSettingsManagementViewModel : ISearchResultsViewModel<SiteLocationFilterDTO, SiteLocationHeaderDTO>
	{
		#region Commands
		ICommand EditGeneralSettingsCommand { get; }
		#endregion
	}
}
