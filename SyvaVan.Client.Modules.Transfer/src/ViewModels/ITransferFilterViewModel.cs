/*
 * Commands for choosing a speciality or an item type in a transfer filter.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    public interface ITransferFilterViewModel
    {
        ICommand SelectSpecialityCommand { get; }
        ICommand SelectItemTypeCommand { get; }
    }
}
