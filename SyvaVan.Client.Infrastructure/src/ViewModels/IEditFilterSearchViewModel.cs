using System.Windows.Input;

namespace SyvaVan.Client.Infrastructure.ViewModels
{
    /// <summary>
    /// A filter popup: the user edits Filter, and SearchCommand hands it back to the list screen.
    /// </summary>
    public interface IEditFilterSearchViewModel<TFilter> : ISearchViewModel<TFilter> where TFilter : new()
    {
        /// <summary>
        /// Starts again from the default filter.
        /// </summary>
        ICommand ResetFilterCommand { get; }

        /// <summary>
        /// Clears one multi-select list of the filter; the parameter names the list.
        /// </summary>
        ICommand ClearMultiSelectionCommand { get; }
    }
}
