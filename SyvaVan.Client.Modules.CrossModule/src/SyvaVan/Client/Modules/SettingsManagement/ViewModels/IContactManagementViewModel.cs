/*
 * Contract for a contact search view model: it inherits filter-and-results searching over contact
 * filter and header objects, and adds commands to add and edit contacts.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;


namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{

    [ViewModelExport(typeof(IContactManagementViewModel))]
    public interface IContactManagementViewModel : ISearchResultsViewModel<ContactFilterDTO, ContactHeaderDTO>
    {
        ICommand AddContactCommand { get; }
        ICommand EditContactCommand { get; }
    }
}
