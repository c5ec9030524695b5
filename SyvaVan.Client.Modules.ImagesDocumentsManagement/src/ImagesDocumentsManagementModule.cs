/*
 * Registers the images and documents management module with Prism through MEF, set to load only on
 * demand rather than at application startup.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using SyvaVan.Client.Infrastructure.Modules;
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.Views;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement
{
    [ModuleExport(typeof(ImagesDocumentsManagementModule), InitializationMode = InitializationMode.OnDemand)]
    public sealed class ImagesDocumentsManagementModule : Module
    {
        /// <summary>
        /// Does no work of its own.
        /// </summary>
        public ImagesDocumentsManagementModule()
        {
        }
    }
}
