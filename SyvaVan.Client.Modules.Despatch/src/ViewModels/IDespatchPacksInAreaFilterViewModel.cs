/*
 * Bindable commands for picking the speciality and item type filters.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public interface IDespatchPacksInAreaFilterViewModel
    {
        ICommand SelectSpecialityCommand { get; }

        ICommand SelectItemTypeCommand { get; }
    }
}
