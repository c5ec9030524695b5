/*
 * Payload and Prism event for a pack-priority request: subscribers get the chosen PackPriorityEnum
 * and a callback that takes one object argument.
 */
using System;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.CrossModule.Events
{
    public sealed class SetPrioritesRequestArgs
    {
        public PackPriorityEnum Priority { get; set; }

        public Action<object> Callback { get; set; }
    }

    public sealed class SetPrioritesRequestEvent : CompositePresentationEvent<SetPrioritesRequestArgs>
    {
    }
}
