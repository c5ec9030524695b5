/*
 * Prism event that hands subscribers an AutoclaveTrolleyLoadDTO payload, with no added members.
 */
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.Events
{
	public class AutoclaveTrolleyLoadUpdatedEvent : CompositePresentationEvent<AutoclaveTrolleyLoadDTO>
	{
	}
}
