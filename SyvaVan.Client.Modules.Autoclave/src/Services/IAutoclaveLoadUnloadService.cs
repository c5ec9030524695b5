/*
 * Contract for starting the load or unload flow of an autoclave header.
 */
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.Services
{
	public interface IAutoclaveLoadUnloadService
	{
		void LoadUnloadAutoclave(AutoclaveHeaderDTO autoclave);
	}
}
