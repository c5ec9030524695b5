/*
 * Contract for starting the load or unload flow for a chosen autoclave trolley.
 */
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.Services
{
	public interface IAutoclaveTrolleyLoadUnloadService
	{
		void LoadUnloadAutoclaveTrolley(AutoclaveTrolleyHeaderDTO autoclaveTrolley);
	}
}
