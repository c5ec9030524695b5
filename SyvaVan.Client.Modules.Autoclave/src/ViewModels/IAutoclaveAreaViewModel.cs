/*
 * View model contract for the autoclave area screen: six commands for the area's actions, plus
 * Prism navigation callbacks through INavigationAware.
 */
using Microsoft.Practices.Prism.Regions;
using System.Windows.Input;
using SyvaVan.Client.Modules.Autoclave.Services;
using SyvaVan.Client.Modules.CrossModule.Services;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
	public interface IAutoclaveAreaViewModel : INavigationAware
	{
		ICommand ActiveAutoclavesCommand { get; }
		ICommand TodayReportCommand { get; }
		ICommand ResetCycleCommand { get; }
		ICommand ActiveAutoclaveTrolleyCommand { get; }
		ICommand PackExtraProcessCommand { get; }
		ICommand CycleHistoryCommand { get; }
	}
}
