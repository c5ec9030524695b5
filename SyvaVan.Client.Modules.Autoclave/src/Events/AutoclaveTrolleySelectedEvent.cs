/*
 * Sealed Prism event with an AutoclaveTrolleyLoadDTO payload, the same type the trolley update
 * event carries.
 */
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.Events
{
	public sealed class AutoclaveTrolleySelectedEvent :
		CompositePresentationEvent<AutoclaveTrolleyLoadDTO>
	{
	}
}
