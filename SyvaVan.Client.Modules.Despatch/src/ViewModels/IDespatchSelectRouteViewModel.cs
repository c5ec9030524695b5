using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Logistics;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// Represends methods and properties for Select Route view.
    /// </summary>
    public interface IDespatchSelectRouteViewModel : ISearchResultsViewModel<ScheduleFilterDTO, ScheduleHeaderDTO>
    {
        /// <summary>
        /// Gets the Start Route command to mark the route as begun.
        /// </summary>
        ICommand StartRouteCommand { get; }

        /// <summary>
        /// The command that adds the list of packs to the route being searched. This automatically moves the packs from the department to the matching despatch location.
        /// </summary>
        ICommand AddItemsToRouteCommand { get; }
    }
}
