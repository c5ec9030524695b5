/*
 * Declares the commands a trolley load view binds to: locate a pack, scan, edit a quantity and
 * remove an item.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    /// <summary>
    /// Pre-loads an autoclave trolley.
    /// </summary>
    public interface IAutoclaveTrolleyLoadViewModel
    {
        ICommand LocatePack { get; }
        ICommand DoScan { get; }
        ICommand EditQuantityCommand { get; }
        ICommand RemoveItemCommand { get; }
    }
}
