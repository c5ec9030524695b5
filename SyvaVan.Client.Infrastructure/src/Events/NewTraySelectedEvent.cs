using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Infrastructure.Events
{
    /// <summary>
    /// Payload of CompositePresentationEvent&lt;NewTraySelectedEvent&gt;: the tray set picked on the
    /// locate screen when image and document assist opened it.
    /// </summary>
    public sealed class NewTraySelectedEvent
    {
        public LocatePackResultDTO SelectedTray { get; set; }
    }
}
