/*
 * A Prism-navigable view model contract with commands to add items to a record and remove them.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    public interface IPatientViewRecordPostSignOffViewModel : INavigationAware
    {
        ICommand AddItemCommand { get; }

        ICommand RemoveItemCommand { get; }
    }
}
