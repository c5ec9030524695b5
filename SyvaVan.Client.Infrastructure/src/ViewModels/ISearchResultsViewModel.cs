/*
 * Search results contract adding single and multiple selection, an observable result list,
 * activate and deactivate commands and two behaviour flags to the search contract.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
  public interface ISearchResultsViewModel<TFilter, TResult> : ISearchViewModel<TFilter> where TFilter : new()
  {
    TResult SelectedResult { get; set; }
    IEnumerable<TResult> SelectedResults { get; set; }
    /// <summary>
    /// Takes a non-generic IEnumerable, unlike the typed SelectedResults setter.
    /// </summary>
    void SetSelectedResults(IEnumerable selection);
    ObservableCollection<TResult> Results { get; }
    ICommand DeactivateCommand { get; }
    ICommand ActivateCommand { get; }

    bool PerformInitialSearch { get; }
    bool ClearFilterOnNavigateToView { get; }
  }
}
