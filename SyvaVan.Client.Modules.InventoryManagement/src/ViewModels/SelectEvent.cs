using Microsoft.Practices.Prism.Events;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Published when the item selected on a screen changes; null clears the selection (the
    /// repair send does so in the operating theatres module once the pack has gone).
    /// </summary>
    public sealed class SelectEvent<T> : CompositePresentationEvent<T>
    {
    }
}
