/*
 * Prism aggregator event whose payload is a single bool.
 */
using Microsoft.Practices.Prism.Events;

namespace SyvaVan.Client.Modules.CrossModule.Events
{
    public sealed class PackNonConformanceForFailEvent : CompositePresentationEvent<bool>
    {
    }
}
