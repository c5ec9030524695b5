using System.Windows.Input; 
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Interface for the ProductionStatisticsViewModel.
    /// </summary>
    public interface IProductionStatisticsViewModel : INavigationAwareViewModel
    {
        /// <summary>
        /// Gets the get statistics command.
        /// </summary>
        /// <value>
        /// The get statistics command.
        /// </value>
        ICommand GetStatisticsCommand { get; }

    }
}
