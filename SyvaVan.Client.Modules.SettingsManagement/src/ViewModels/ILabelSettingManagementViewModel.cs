/*
 * Label settings are searched through the shared results contract and offer only an edit command,
 * with no add.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    public interface ILabelSettingManagementViewModel : ISearchResultsViewModel<LabelSettingFilterDTO, LabelSettingHeaderDTO>
	{
		ICommand EditCommand { get; }
	}
}
