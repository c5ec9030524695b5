/*
 * Joins the edit-filter and search contracts for a report filter, adding commands to go back, save
 * and load filter parameters, and show or hide inactive items.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Infrastructure.ViewModels
{

   /// <summary>
   /// The new() constraint means TFilter must have a public parameterless constructor.
   /// </summary>
   public interface IReportFilterSearchViewModel<TFilter>: IEditFilterSearchViewModel<TFilter>, ISearchViewModel<TFilter> where TFilter : new()
   {
      ICommand ReportGoBackCommand { get; }
      ICommand SuppressScanAutoEnter { get; }
      ICommand SaveFilterParametersCommand { get; }
      ICommand LoadFilterParametersCommand { get; }     
      ICommand ShowHideInactiveCommand { get; }
   }
}
