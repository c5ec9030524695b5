/*
 * Drives the ad-hoc set-checking search screen and the wash-room inspection screen through parts
 * composed by CrossModuleScreens. Each test gives StandInServer its answers first, then registers
 * the views the screen will navigate to, and only then opens the screen and runs its commands, so
 * every answer is ready when its request goes out. The assertions read back three things: the
 * requests sent, through CrossModuleScreens.Sent; the navigation recorded on each target view; and
 * the notices collected by _screens. xUnit builds a new instance for each test, and Dispose
 * releases that test's _screens.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Tests.Infrastructure;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Ad-hoc set checking: the search for the pack to check. The check itself
    /// (AdHocSetCheckViewModel) shows the pack's images as WPF ImageSources, so it does not run
    /// here.
    /// </summary>
    public sealed class SetCheckingTests : IDisposable
    {
        /// <summary>
        /// The search view model is looked up by its full type name in the interface's assembly and
        /// passed on as a Type for composition. The tests only ever use it through
        /// IAdHocSetCheckingSearchResultViewModel.
        /// </summary>
        private static readonly Type Search = typeof(IAdHocSetCheckingSearchResultViewModel).Assembly.GetType("SyvaVan.Client.Modules.CrossModule.ViewModels.AdHocSetCheckingSearchResultViewModel");

        /// <summary>
        /// Built for each test instance, so every test gets fresh parts, regions and notice lists.
        /// PackAlertService is composed alongside the search screen.
        /// </summary>
        private readonly CrossModuleScreens _screens = new CrossModuleScreens(Search, typeof(PackAlertService));

        public void Dispose()
        {
            _screens.Dispose();
        }

        /// <summary>
        /// Sets the answer to SearchSetCheckingPackRequest to a PackSearchResponse holding the
        /// given packs. Called with no arguments, the list is empty, which is the no-match case.
        /// </summary>
        private void Found(params PackHeaderDTO[] packs)
        {
            StandInServer.SetAnswer<SearchSetCheckingPackRequest>(new PackSearchResponse { Entities = packs.ToList() });
        }

        [Fact]
        public void TheOnePackFoundOpensForChecking()
        {
            var pack = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY0001" };
            Found(pack);
            // The check view is registered before the search opens, so the navigation into it is
            // recorded in check.NavigatedTo.
            var check = _screens.Parts.AddView("AdHocSetCheckView");
            var search = _screens.Open<IAdHocSetCheckingSearchResultViewModel>("AdHocSetCheckingSearchResultView");

            search.SearchText = "TRAY0001";
            search.LocateRecordCommand.Execute(null);

            // QuickFind carries the typed text, and SearchAllSites is still false because this
            // test never set it.
            var filter = CrossModuleScreens.Sent<SearchSetCheckingPackRequest>().EntityFilter;
            Assert.Equal("TRAY0001", filter.QuickFind);
            Assert.False(filter.SearchAllSites);
            // A single match skips the choice: the pack's Id is passed as the id parameter, and
            // the search popup is gone from the popup region.
            Assert.Equal(pack.Id.ToString(), check.NavigatedTo.Single().Parameters["id"]);
            Assert.DoesNotContain(search, _screens.Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void AChangedFilterAloneSearchesAndSeveralPacksWaitForAChoice()
        {
            Found(new PackHeaderDTO { Id = Guid.NewGuid() }, new PackHeaderDTO { Id = Guid.NewGuid() });
            var check = _screens.Parts.AddView("AdHocSetCheckView");
            var search = _screens.Open<IAdHocSetCheckingSearchResultViewModel>("AdHocSetCheckingSearchResultView");
            // With no text typed and no filter changed, locating is disabled. Setting
            // SearchAllSites on its own is then enough to run the search.
            Assert.False(search.LocateRecordCommand.CanExecute(null));

            search.SearchAllSites = true;
            search.LocateRecordCommand.Execute(null);

            Assert.True(CrossModuleScreens.Sent<SearchSetCheckingPackRequest>().EntityFilter.SearchAllSites);
            // Two matches lead to no navigation, and the check command stays disabled until a
            // result is selected.
            Assert.Empty(check.NavigatedTo);
            Assert.False(search.AdHocSetCheckCommand.CanExecute(null));

            // Choosing the second result, rather than the first, shows that the selected pack's Id
            // is the one passed on.
            search.SelectedResult = search.Results[1];
            search.AdHocSetCheckCommand.Execute(null);
            Assert.Equal(search.Results[1].Id.ToString(), check.NavigatedTo.Single().Parameters["id"]);
        }

        [Fact]
        public void NoPackFoundIsReported()
        {
            Found();
            var search = _screens.Open<IAdHocSetCheckingSearchResultViewModel>("AdHocSetCheckingSearchResultView");
            search.SearchText = "NONE";

            search.LocateRecordCommand.Execute(null);

            // The notice content must contain the searched text wrapped in single quotes.
            Assert.Contains("'NONE'", (string)_screens.Notices.Single().Content);
        }

        /// <summary>
        /// Inspect packs in the wash room: a pack scanned with a warning the operator acknowledges.
        /// The inspection screen sets WPF colour converters up in its constructor, so it is made
        /// without it, with the collections and the scan notice that constructor would make.
        /// </summary>
        [Fact]
        public void AnAcknowledgedWarningIsSavedWithThePackItWasRaisedFor()
        {
            // The saved warning is checked for its Module below, so WashRoom is loaded before the
            // screen is built.
            _screens.Parts.Authorization.OnModuleLoaded(ModuleEnum.WashRoom);
            var pack = new PackInspectionDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY1", IsTrackable = true };
            StandInServer.SetAnswer<GetPackForWashAreaInspectionRequest>(new WashAreaInspectionScannedPackResponse { ScanPackResult = new ScanPackInspectionDTO { Status = ScanStatusEnum.Warning, Pack = pack } });
            StandInServer.SetAnswer<GetWarningsRequest>(new GetWarningResponse { Entity = new WarningDTO() });
            _screens.Parts.AddView("WarningView");
            // The view model is made without running its constructor, so the next two lines fill
            // by reflection what that constructor would have set.
            var screen = _screens.Parts.WithoutItsConstructor<InspectionViewModel>();
            // The empty collection gives the scanned pack somewhere to be added; ItemsToInspect is
            // read from it at the end.
            typeof(InspectionViewModel).GetField("_ItemsToInspect", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, new ObservableCollection<InspectionViewModel.InspectionItemViewModel>());
            typeof(InspectionViewModel).GetProperty("ScannedCodeValidated").SetValue(screen, new InteractionRequest<Notification>());
            // MainRegion is added before the inspection view is navigated into it.
            _screens.Parts.Regions.Regions.Add(new SingleActiveRegion { Name = "MainRegion" });
            _screens.Parts.AddView("InspectionView", screen);
            _screens.Parts.Navigate("MainRegion", "InspectionView");

            screen.ScannedCode = "TRAY1";
            // ScannedPackRequest is non-public, so it is invoked by reflection after ScannedCode
            // is set. The answer's Warning status is what leads to the popup whose context is read
            // next.
            typeof(InspectionViewModel).GetMethod("ScannedPackRequest", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, null);
            var warning = (WarningDTO)_screens.Parts.Regions.Regions["PopupRegion"].Context;
            // Publishing the warning on the event aggregator plays the operator's acknowledgement.
            // The assertions expect this to send a SaveWarningRequest and to add the pack to
            // ItemsToInspect.
            _screens.Parts.Events.GetEvent<CompositePresentationEvent<WarningDTO>>().Publish(warning);

            var saved = CrossModuleScreens.Sent<SaveWarningRequest>().Entity;
            Assert.Equal("TRAY1", saved.PackCode);
            Assert.Equal(ModuleEnum.WashRoom, saved.Module);
            Assert.Equal(pack.Id, screen.ItemsToInspect.Single().InspectionPack.Id);
        }
    }
}
