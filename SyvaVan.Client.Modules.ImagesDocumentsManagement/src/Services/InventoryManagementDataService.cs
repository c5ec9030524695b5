/*
 * Exports a data-service contract that declares no members, so callers get nothing usable through
 * it. The implementation only stores the dispatcher service injected by the importing constructor.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Services;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Services
{
	public interface IImagesDocumentsManagementDataService
	{
	}

	[Export(typeof(IImagesDocumentsManagementDataService))]
	public sealed class InventoryManagementDataService : IImagesDocumentsManagementDataService
	{
		readonly IDispatcherService _dataService;
		[ImportingConstructor]
		public InventoryManagementDataService(IDispatcherService dataService)
			=> _dataService = dataService;
	}
}
