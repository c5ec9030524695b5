using System;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;
using TheatreMenuItem = SyvaVan.Client.Modules.Theatre.ViewModels;

namespace SyvaVan.Tests.Client
{
    /// <summary>
    /// A module's menu item opens the module only through NavigateToModuleWithLicence: with no
    /// login there is no licence, so the Theatre menu item of the real module, composed by MEF,
    /// does not navigate and tells the user instead.
    /// </summary>
    public sealed class MenuItemLicenceTests : IDisposable
    {
        public MenuItemLicenceTests()
        {
            StandInServer.Reset();
        }

        public void Dispose()
        {
            StandInServer.Reset();
        }

        [Fact]
        public void WithoutALicenceTheMenuItemDoesNotOpenTheModule()
        {
            var parts = new ClientParts(new[] { typeof(TheatreMenuItem.MenuItemViewModel) }, "MainRegion");
            var theatreView = parts.AddView("TheatreView");
            ShowNotificationEventArgs told = null;
            parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => told = n);
            var menuItem = (TheatreMenuItem.MenuItemViewModel)parts.Get<TheatreMenuItem.IMenuItemViewModel>();

            menuItem.ShowTheatreCommand.Execute(null);

            Assert.Empty(theatreView.NavigatedTo);
            Assert.Empty(parts.ViewsIn("MainRegion"));
            Assert.Equal("Module Not Licensed", told.Title);
            Assert.Empty(StandInServer.ReceivedRequests);
        }
    }
}
