/*
 * Declares the commands a theatre group search screen exposes, on top of the filter-typed search
 * results and navigation contract it inherits from its two base interfaces.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
	public interface ITheatreGroupManagementViewModel : ISearchResultsViewModel<TheatreGroupFilterDTO, TheatreGroupHeaderDTO>, INavigationAwareViewModel
	{
		ICommand EditCommand { get; }
		ICommand AddCommand { get; }
		ICommand FilterCommand { get; }
		/// <summary>
		/// Unlike the report group contract, this one assigns workstations rather than theatres.
		/// </summary>
		ICommand AssignWorkstationCommand { get; }
	}
}
