/*
 * Prism event whose subscribers receive an AutoclaveLoadDTO payload; it adds no members.
 */
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.Events
{
	public class AutoclaveLoadUpdatedEvent : CompositePresentationEvent<AutoclaveLoadDTO>
	{
	}
}
