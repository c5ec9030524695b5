/*
 * Declares the commands of a theatre report group search screen, whose results are typed by report
 * group filter and header objects and which also takes part in navigation.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
	public interface ITheatreReportGroupManagementViewModel : ISearchResultsViewModel<TheatreReportGroupFilterDTO, TheatreReportGroupHeaderDTO>, INavigationAwareViewModel
	{
		ICommand EditCommand { get; }
		ICommand AddCommand { get; }
		ICommand FilterCommand { get; }
		ICommand AssignTheatreCommand { get; }
	}
}
