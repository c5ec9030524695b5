/*
 * Exported through MEF as the load/unload service, it checks a cabinet before opening its load
 * screen. A null cabinet does nothing. An inactive or out-of-service cabinet only raises a
 * notification titled with the cabinet name. Otherwise it calls NavigateToViewWithOperatorScan for
 * StorageCabinetLoadView in PopupRegion, requiring the LoadUnloadStorageCabinet permission and
 * passing the cabinet Id as the "id" query value.
 */
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.StorageCabinet;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.StorageCabinet.Services
{
    [Export(typeof(IStorageCabinetLoadUnloadService))]
    public class StorageCabinetLoadUnloadService : NavigationAwareViewModel, IStorageCabinetLoadUnloadService
    {
        public void LoadUnloadStorageCabinet(StorageCabinetHeaderDTO cabinet)
        {
            if (cabinet == null)
                return;
            // The active check runs before the out-of-service check, so a cabinet that is both
            // inactive and out of service reports only "not Active".
            if (!cabinet.IsActive)
            {
                RaiseNotificationRequest(cabinet.Name, "Storage Cabinet is not Active");
                return;
            }
            if (cabinet.OutOfService)
            {
                RaiseNotificationRequest(cabinet.Name, "Storage Cabinet is Out Of Service");
                return;
            }
            this.OpenLoadUnloadScreen(cabinet);
        }

        private void OpenLoadUnloadScreen(StorageCabinetHeaderDTO autoclave) => this.NavigateToViewWithOperatorScan("PopupRegion", "StorageCabinetLoadView", new PermissionEnum[1]
        {
      PermissionEnum.LoadUnloadStorageCabinet
        }, new UriQuery()
        {
      {
        "id",
        autoclave.Id.ToString()
      }
        });
    }
}
