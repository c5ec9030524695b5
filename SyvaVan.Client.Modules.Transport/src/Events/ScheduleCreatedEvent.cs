using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Logistics;


namespace SyvaVan.Client.Modules.Transport.Events
{
    /// <summary>
    /// ScheduleCreatedEvent - instructs the ScheduleView to refresh
    /// </summary>
    public sealed class ScheduleCreatedEvent : CompositePresentationEvent<ScheduleDTO>
    {
    }
}
