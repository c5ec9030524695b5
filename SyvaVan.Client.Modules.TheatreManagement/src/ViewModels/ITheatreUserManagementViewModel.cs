/*
 * Declares the commands of a theatre user search screen, which adds no assignment command beyond
 * add, edit and filter.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
	public interface ITheatreUserManagementViewModel : ISearchResultsViewModel<TheatreUserFilterDTO, TheatreUserHeaderDTO>, INavigationAwareViewModel
	{
		ICommand EditCommand { get; }
		ICommand AddCommand { get; }
		ICommand FilterCommand { get; }
	}
}
