/*
 * Drives the common ribbon and its locate screens through composed client parts whose server
 * requests StandInServer answers. CrossModuleJobs resets StandInServer, composes the caller's
 * parts with the module's data services and loads a settings answer with nothing switched on. It
 * records each notice, confirmation and operator-scan request the screens publish, so tests assert
 * on those lists and need no shell. Each test class builds one CrossModuleJobs per test instance
 * and disposes it afterwards, which clears the settings cache and resets StandInServer again.
 * Operator scans are recorded but never answered here, so actions gated on one stop at the scan
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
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
    /// The cross-module screens under test, composed by MEF from the real parts with the module's
    /// data service, the server stand-in, and what the screens ask of the shell: notices,
    /// confirmations and operator scans (which nobody answers, so none is granted).
    /// </summary>
    internal sealed class CrossModuleJobs : IDisposable
    {
        public CrossModuleJobs(params Type[] parts)
        {
            // Reset comes first so answers and received requests left by an earlier test cannot be
            // seen while the parts compose or load settings.
            StandInServer.Reset();
            // The caller's parts are joined with the three data services every screen here needs;
            // the region name given is the one that Open, Navigate and ViewsIn use later.
            Parts = new ClientParts(parts.Concat(new[] { typeof(CrossModuleDataService), typeof(LookupsDataService), typeof(SyncLookupsDataService) }).ToArray(), "PopupRegion");
            // Settings with no switches gives StandInServer a site-settings answer with an empty
            // list, so every setting reads as missing until a test calls Settings again.
            Settings();
            // Notices, confirmations and scan requests are appended in publish order, so tests can
            // index Scans[0] and Scans[1] by the order their commands ran.
            Parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => Notices.Add(n));
            Parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(c => Confirmations.Add(c));
            Parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => Scans.Add(r));
        }

        /// <summary>
        /// The printing module's parts the module's print services import.
        /// </summary>
        public static readonly Type[] PrintParts =
        {
            typeof(CrossModulePrintService), typeof(StockIssuePrintService), typeof(DirectPrintService), typeof(LocalReportDataService),
            typeof(EmbeddedPrintService), typeof(EmbeddedPrintDirectService), typeof(EmbeddedPrintDisplayService), typeof(BarcodeService)
        };

        public ClientParts Parts { get; }

        public List<ShowNotificationEventArgs> Notices { get; } = new List<ShowNotificationEventArgs>();

        public List<ShowConfirmationEventArgs> Confirmations { get; } = new List<ShowConfirmationEventArgs>();

        /// <summary>
        /// Each entry is a scan request that was published; nothing here replies to it.
        /// </summary>
        public List<OperatorRequirements> Scans { get; } = new List<OperatorRequirements>();

        /// <summary>
        /// The site's settings: the switches named are on, every other setting is missing.
        /// </summary>
        public void Settings(params SettingEnum[] switchedOn)
        {
            // The cache is cleared before the new answer is set, so a settings service that
            // already read the earlier answer must ask StandInServer again.
            Parts.Get<ISettingsService>().ClearSettingsCache();
            // Each named switch becomes a setting with BooleanValue true keyed by its reference
            // code; Settings(SettingEnum.F56RequireOperatorScan) yields a one-entry list.
            var settings = switchedOn.Select(s => new SettingDTO { BooleanValue = true, SettingDefinition = new SettingDefinitionDTO { ReferenceCode = s } }).ToList();
            StandInServer.SetAnswer<GetCurrentSiteSettingsRequest>(new SiteSettingsResponse { Entity = new SiteSettingsDTO { Settings = settings, SystemSettings = new List<SystemSettingDTO>() } });
        }

        /// <summary>
        /// Exports the screen's view model under its view name and navigates the popup region to
        /// it, with the query and the region context the opener gives.
        /// </summary>
        public T Open<T>(string viewName, UriQuery query = null, object data = null)
        {
            // The view model comes from the parts and is registered under viewName, so the object
            // returned is the one the region shows.
            var screen = Parts.AddView(viewName, Parts.Get<T>());
            // The context is set before navigating so the screen can read data when it is
            // navigated to; a null data clears any context a previous open left.
            Parts.Regions.Regions["PopupRegion"].Context = data;
            // With a query the target is the view name followed by the query text, such as
            // PackDecontaminationView then ?id=...&LotNumber=12; without one it is the bare name.
            Parts.Navigate("PopupRegion", viewName + (query == null ? string.Empty : query.ToString()));
            return screen;
        }

        public static T Sent<T>()
        {
            // Single throws when no request of type T was received or when more than one was, so
            // each use also checks the request went out exactly once.
            return StandInServer.ReceivedRequests.OfType<T>().Single();
        }

        public void Dispose()
        {
            // Clearing the cache and resetting here keeps this test's settings answer and recorded
            // requests from reaching the next test.
            Parts.Get<ISettingsService>().ClearSettingsCache();
            StandInServer.Reset();
        }
    }

    /// <summary>
    /// The common ribbon's locate and lock commands, and the locate screens they open.
    /// </summary>
    public sealed class CommonRibbonTests : IDisposable
    {
        /// <summary>
        /// xUnit creates the class for each test, so every test gets its own CrossModuleJobs
        /// composing the ribbon and both quick-find view models.
        /// </summary>
        private readonly CrossModuleJobs _jobs = new CrossModuleJobs(typeof(CommonViewModel), typeof(QuickFindViewModel), typeof(QuickFindResultListViewModel));

        public void Dispose()
        {
            _jobs.Dispose();
        }

        private ICommonViewModel Ribbon()
        {
            return _jobs.Parts.Get<ICommonViewModel>();
        }

        [Fact]
        public void RibbonCommandsAreOffUntilAModuleIsLoaded()
        {
            // No module has been loaded through Parts.Authorization in this test, and all three
            // commands stay disabled.
            var ribbon = Ribbon();

            Assert.False(ribbon.LocateCommand.CanExecute(null));
            Assert.False(ribbon.LockSetsCommand.CanExecute(null));
            Assert.False(ribbon.NonConformanceCommand.CanExecute(null));
        }

        [Fact]
        public void LocateOpensTheResultListWhichFindsThePackAndShowsWhereItIs()
        {
            // The result is marked as a Pack, which is why LocateItemView later receives "Pack" as
            // LocateResultType.
            var pack = new LocatePackResultDTO { RecordType = LocateResultTypeEnum.Pack, pack = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY1" } };
            StandInServer.SetAnswer<LocatePackRequest>(new PackLocateResponse { IsSuccess = true, Entities = new List<LocatePackResultDTO> { pack } });
            var list = _jobs.Parts.AddView("QuickFindResultListView", _jobs.Parts.Get<IQuickFindResultListViewModel>());
            // LocateItemView is added without a view model so the test can read the parameters it
            // was navigated with.
            var item = _jobs.Parts.AddView("LocateItemView");

            // Locate only opens the result list: no locate request goes out yet, and Search is
            // disabled while QuickFind is empty.
            Ribbon().LocateCommand.Execute(null);
            Assert.Contains(list, _jobs.Parts.ViewsIn("PopupRegion"));
            Assert.Empty(StandInServer.ReceivedRequests.OfType<LocatePackRequest>());
            Assert.False(list.SearchCommand.CanExecute(null));

            // Search sends the typed text and loads the one answer; Select then navigates to
            // LocateItemView and hands the chosen result over as the popup region's context.
            list.QuickFind = "TRAY1";
            list.SearchCommand.Execute(null);
            list.SelectCommand.Execute(null);

            Assert.Equal("TRAY1", CrossModuleJobs.Sent<LocatePackRequest>().EntityFilter.QuickFind);
            Assert.Equal("Pack", item.NavigatedTo.Single().Parameters["LocateResultType"]);
            Assert.Same(pack, _jobs.Parts.Regions.Regions["PopupRegion"].Context);
            // The site settings are empty here, so no operator scan is asked for.
            Assert.Empty(_jobs.Scans);
        }

        [Fact]
        public void LocateAsksForAnOperatorWhenTheSiteRequiresOne()
        {
            // With F56RequireOperatorScan on, Locate publishes a scan request for CSSADQuickFind;
            // left unanswered, the list is never navigated to.
            _jobs.Settings(SettingEnum.F56RequireOperatorScan);
            var list = _jobs.Parts.AddView("QuickFindResultListView");

            Ribbon().LocateCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.CSSADQuickFind }, _jobs.Scans.Single().PermissionsRequired);
            Assert.Empty(list.NavigatedTo);
        }

        [Fact]
        public void TheQuickFindDialogSearchesForWhatWasTyped()
        {
            StandInServer.SetAnswer<LocatePackRequest>(new PackLocateResponse { IsSuccess = true, Entities = new List<LocatePackResultDTO>() });
            var list = _jobs.Parts.AddView("QuickFindResultListView", _jobs.Parts.Get<IQuickFindResultListViewModel>());
            // The quick-find dialog is opened directly, and Find is disabled until text is typed.
            var find = _jobs.Open<IQuickFindViewModel>("QuickFindView");
            Assert.False(find.FindCommand.CanExecute(null));

            // Surrounding spaces are trimmed: " TRAY2 " reaches both the result list and the
            // request as "TRAY2".
            find.QuickFind = " TRAY2 ";
            find.FindCommand.Execute(null);

            Assert.Equal("TRAY2", list.QuickFind);
            Assert.Equal("TRAY2", CrossModuleJobs.Sent<LocatePackRequest>().EntityFilter.QuickFind);
            // The empty answer leaves no results, so Select stays disabled.
            Assert.Empty(list.Results);
            Assert.False(list.SelectCommand.CanExecute(null));
        }

        [Fact]
        public void ImageAndDocumentAssistGetsTheChosenTrayBack()
        {
            var tray = new LocatePackResultDTO { pack = new PackHeaderDTO { Id = Guid.NewGuid() } };
            StandInServer.SetAnswer<LocatePackRequest>(new PackLocateResponse { IsSuccess = true, Entities = new List<LocatePackResultDTO> { tray } });
            NewTraySelectedEvent chosen = null;
            // The chosen tray is published as a NewTraySelectedEvent payload through
            // CompositePresentationEvent of that type, which this captures.
            _jobs.Parts.Events.GetEvent<CompositePresentationEvent<NewTraySelectedEvent>>().Subscribe(e => chosen = e);
            var list = _jobs.Parts.AddView("QuickFindResultListView", _jobs.Parts.Get<IQuickFindResultListViewModel>());
            var item = _jobs.Parts.AddView("LocateItemView");

            // Image and document assist uses the same result list, but selecting publishes the
            // tray, does not navigate to LocateItemView and removes the list from the popup
            // region.
            Ribbon().ImageAndDocAssistCommand.Execute(null);
            list.QuickFind = "TRAY3";
            list.SearchCommand.Execute(null);
            list.SelectCommand.Execute(null);

            Assert.Same(tray, chosen.SelectedTray);
            Assert.Empty(item.NavigatedTo);
            Assert.DoesNotContain(list, _jobs.Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void LockingAndUnlockingNeedTheirOperatorPermissionWhileViewingOpensAtOnce()
        {
            var locks = _jobs.Parts.AddView("LockSearchResultView");
            var ribbon = Ribbon();

            // Lock and unlock each publish one scan request for their own permission, in command
            // order, and neither opens the lock search view while unanswered.
            ribbon.LockSetsCommand.Execute(null);
            ribbon.UnLockSetsCommand.Execute(null);
            Assert.Equal(new[] { PermissionEnum.CSSADToolLockSets }, _jobs.Scans[0].PermissionsRequired);
            Assert.Equal(new[] { PermissionEnum.CSSADToolUnlockSets }, _jobs.Scans[1].PermissionsRequired);
            Assert.Empty(locks.NavigatedTo);

            // Viewing locks needs no scan and navigates at once with FromFunction set to
            // "ViewLock".
            ribbon.ViewLockSetsCommand.Execute(null);
            Assert.Equal("ViewLock", locks.NavigatedTo.Single().Parameters["FromFunction"]);
        }
    }
}
