/*
 * Report results contract over a TFilter search, exposing the result list, flags for an initial
 * search and filter clearing, and filter and export commands.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    public interface IReportSearchResultsViewModel<TFilter, TResult> : ISearchViewModel<TFilter> where TFilter : new()
    {
        /// <summary>
        /// As an ObservableCollection it raises change notifications when items are added or
        /// removed.
        /// </summary>
        ObservableCollection<TResult> Results { get; }
        bool PerformInitialSearch { get; }
        bool ClearFilterOnNavigateToView { get; }
        ICommand FilterCommand { get; }
        ICommand ExportDataCommand { get; }
    }
}
