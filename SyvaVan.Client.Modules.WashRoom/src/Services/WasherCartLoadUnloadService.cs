/*
 * Opens the washer cart load/unload popup behind an operator scan, but only for carts that are
 * available or already loaded; any other status produces a notification showing the cart's status.
 */
namespace SyvaVan.Client.Modules.WashRoom.Services
{
    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.Washer;

    [Export(typeof(IWasherCartLoadUnloadService))]
    public sealed class WasherCartLoadUnloadService : NavigationAwareViewModel, IWasherCartLoadUnloadService
    {
        public void LoadUnloadWasherCart(WasherCartHeaderDTO washerCart)
        {
            // A null cart is ignored without any message.
            if (washerCart == null)
            {
                return;
            }

            var status = washerCart.Status;
            if (status == TrackedEntityStatusEnum.WasherCartAvailable
                || status == TrackedEntityStatusEnum.WasherCartLoaded)
            {
                OpenLoadUnloadScreen(washerCart);
                return;
            }

            var content = string.Format("Unable to proceed as washer cart is at status {0}", washerCart.StatusDescr);
            RaiseNotificationRequest("Unable to action request", content);
        }

        private void OpenLoadUnloadScreen(WasherCartHeaderDTO washerCart)
        {
            var queryString = new UriQuery();
            queryString.Add("id", washerCart.Id.ToString());
            // The cart Id goes in the "id" query parameter, and the scanned operator needs the
            // WashAreaWasherCartLoad permission.
            NavigateToViewWithOperatorScan("PopupRegion", "WasherCartLoadView", new[] { PermissionEnum.WashAreaWasherCartLoad }, queryString);
        }
    }
}
