using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.InventoryManagement.Services;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Client.Modules.ViewManagement.CustomValidation;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Requests.StorageCabinet;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.ViewManagement
{
    /// <summary>
    /// The shared management screens of ViewManagement through their view models, composed by MEF
    /// with the real services and the server stand-in. Nobody is signed in, so every action behind
    /// a permission stays refused and every save stops at the operator scan it asks for.
    /// </summary>
    public sealed class ViewManagementTests : IDisposable
    {
        private readonly ScreenKit _kit;

        public ViewManagementTests()
        {
            _kit = new ScreenKit(new[]
            {
                typeof(ActiveWashersViewModel), typeof(ActiveAutoclavesViewModel), typeof(ActiveStorageCabinetsViewModel),
                typeof(ActiveVehiclesViewModel), typeof(ActiveWasherCartViewModel), typeof(ActiveAutoclaveTrolleyViewModel),
                typeof(ActiveChambersViewModel), typeof(WasherCycleManagementViewModel), typeof(AutoclaveCycleManagementViewModel),
                typeof(WasherCycleResetManagementViewModel), typeof(AutoclaveCycleResetManagementViewModel),
                typeof(WasherCycleHistoryManagementViewModel), typeof(WasherAdditionalNoteHistoryAddEditViewModel),
                typeof(WasherNoteManagementViewModel), typeof(WasherNoteAddEditViewModel), typeof(WasherNoteTextValidator),
                typeof(WasherFailureNoteManagementViewModel), typeof(WasherFailureNoteAddEditViewModel), typeof(WasherFailureNoteTextValidator),
                typeof(ArchivedPackManagementViewModel), typeof(DecontaminationManagementViewModel),
                typeof(NonConformanceActionManagementViewModel), typeof(NonConformanceCommentHistoryViewModel),
                typeof(PackItemHeaderManagementViewModel), typeof(VersionManagementViewModel),
                typeof(SyvaVan.Client.Modules.ViewManagement.Services.ViewManagementPrintService), typeof(InventoryPrintService),
                typeof(LookupsDataService), typeof(DirectPrintService), typeof(LocalReportDataService), typeof(EmbeddedPrintService),
                typeof(EmbeddedPrintDisplayService), typeof(BarcodeService)
            }, "MainRegion", "PopupRegion");
        }

        public void Dispose()
        {
            _kit.Dispose();
        }

        private T Open<T>(string viewName, string query = "")
        {
            return (T)(object)_kit.Open<T>("MainRegion", viewName, null, query);
        }

        [Fact]
        public void EachActiveMachineBoardAsksForTheSitesMachinesAndShowsTheFirstWithItsContents()
        {
            var washer = new ActiveWasherDTO
            {
                Id = Guid.NewGuid(), Name = "W1",
                Packs = new List<ActiveMachinePackDTO> { new ActiveMachinePackDTO() },
                WasherCarts = new List<WasherCartTrackingDTO>(), WasherChambers = new List<WasherChamberDTO>()
            };
            StandInServer.SetAnswer<ActiveWashersRequest>(new ActiveWashersResponse { Entities = new List<ActiveWasherDTO> { washer } });

            var washers = (ActiveWashersViewModel)Open<IActiveWashersViewModel>("ActiveWashersView");

            Assert.Equal(_kit.Parts.Authorization.DefaultSiteLocationId, ScreenKit.Sent<ActiveWashersRequest>().Single().EntityFilter.SiteLocationId);
            Assert.Same(washer, washers.SelectedResult);
            Assert.Single(washers.Packs);
            Assert.Empty(_kit.Notices);

            // The other boards send their own request; with none active the user is told so.
            Open<IActiveAutoclavesViewModel>("ActiveAutoclavesView");
            Open<IActiveStorageCabinetsViewModel>("ActiveStorageCabinetsView");
            Open<IActiveVehiclesViewModel>("ActiveVehiclesView");
            Open<IActiveWasherCartViewModel>("ActiveWasherCartView");
            Open<IActiveAutoclaveTrolleyViewModel>("ActiveAutoclaveTrolleyView");
            Assert.Single(ScreenKit.Sent<ActiveAutoclavesRequest>());
            Assert.Single(ScreenKit.Sent<ActiveStorageCabinetsRequest>());
            Assert.Null(ScreenKit.Sent<ActiveVehiclesRequest>().Single().EntityFilter.TransferPointId);
            Assert.Single(ScreenKit.Sent<GetActiveWasherCartRequest>());
            Assert.Single(ScreenKit.Sent<GetActiveAutoclaveTrolleyRequest>());
            Assert.Contains("There are currently no active autoclaves.", _kit.Notices.Select(n => n.Content));
        }
    }
}
