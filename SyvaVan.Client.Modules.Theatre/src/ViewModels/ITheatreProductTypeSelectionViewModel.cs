/*
 * Search contract over theatre product types, filtered by TheatreProductTypeFilterDTO, with
 * SetKeyboard taking a WPF KeyEventArgs for key presses passed in from outside.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    public interface ITheatreProductTypeSelectionViewModel : ISearchResultsViewModel<TheatreProductTypeFilterDTO, TheatreProductTypeHeaderDTO>
    {
        void SetKeyboard(KeyEventArgs keyPressed);
    }
}
