/*
 * Drives the transfer point workspace. Opening TransferView in MainRegion requests the workstation
 * and places TransferMainView in TransferMainDisplayRegion. From there the tests exercise the
 * received packs list with its quick find, filter popup and movement commands, plus the ribbon's
 * launchers. The constructor primes a default workstation on transfer point "Ward 7" with receive,
 * return and trolley turned on; tests needing another workstation set their own answer before
 * opening. OpenWorkspace primes the received packs search and registers TransferMainView with the
 * same view model that Main later reads. The checks cover sent requests, notices, operator scan
 * permissions and popup navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Transfer.Services;
using SyvaVan.Client.Modules.Transfer.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Transfer
{
    /// <summary>
    /// The transfer point workspace: TransferView, which loads the workstation and shows
    /// TransferMainView, the received packs and the ribbon's launchers.
    /// </summary>
    public sealed class TransferWorkspaceTests : IDisposable
    {
        /// <summary>
        /// Static, so every test shares this id per run. The default workstation answer carries it,
        /// and the trolley list request is checked against it.
        /// </summary>
        private static readonly Guid TransferPoint = Guid.NewGuid();
        private readonly ScreenKit _kit;

        public TransferWorkspaceTests()
        {
            // The kit is composed with three regions: the workspace shell, the main display region
            // inside it, and the popups.
            _kit = new ScreenKit(new[]
            {
                typeof(TransferViewModel), typeof(TransferMainViewModel), typeof(TransferFilterViewModel), typeof(TransferDataService),
                typeof(LookupsDataService), typeof(CommonViewModel), typeof(MenuItemViewModel)
            }, "MainRegion", "TransferMainDisplayRegion", "PopupRegion");
            // Default workstation for every test.
            // AWorkstationWithoutATransferPointIsToldToBeAssigned and
            // AWorkstationWithPacksLeftPendingOffersToFinishTheReturn set their own answer before
            // OpenWorkspace.
            StandInServer.SetAnswer<GetTransferWorkstationRequest>(new TransferWorkstationResponse
            {
                Entity = new TransferWorkstationDTO { Id = Guid.NewGuid(), TransferPointId = TransferPoint, TransferPointName = "Ward 7", IsReceive = true, IsReturn = true, AllowTrolley = true }
            });
        }

        public void Dispose()
        {
            _kit.Dispose();
        }

        /// <summary>
        /// The given packs become both the answered page and its record total; with none, the list
        /// and total are empty and zero.
        /// </summary>
        private ITransferViewModel OpenWorkspace(params OffsiteReceivedDTO[] received)
        {
            StandInServer.SetAnswer<SearchOffsiteReceivedRequest>(new OffsiteReceivedSearchResponse { Entities = received.ToList(), TotalNumberOfRecords = received.Length });
            // TransferMainView is registered with the view model obtained from the parts, so the
            // view shown is backed by the instance that Main returns.
            _kit.Parts.AddView("TransferMainView", _kit.Parts.Get<ITransferMainViewModel>());
            return _kit.Open<ITransferViewModel>("MainRegion", "TransferView");
        }

        /// <summary>
        /// Fetched from the parts on each use. The second test asserts that this is the view model
        /// shown in TransferMainDisplayRegion.
        /// </summary>
        private TransferMainViewModel Main
        {
            get { return (TransferMainViewModel)_kit.Parts.Get<ITransferMainViewModel>(); }
        }

        [Fact]
        public void WithoutTheTransferLicenceTheMenuDoesNotOpenTheWorkspace()
        {
            var workspace = _kit.Parts.AddView("TransferView");

            // The menu is expected to check the transfer licence, which this test does not grant,
            // before opening anything.
            _kit.Parts.Get<IMenuItemViewModel>().ShowTransferCommand.Execute(null);

            Assert.Empty(workspace.NavigatedTo);
            Assert.Equal("Module Not Licensed", _kit.Notices.Single().Title);
            // Without the licence, not even the workstation is requested.
            Assert.Empty(StandInServer.ReceivedRequests.OfType<GetTransferWorkstationRequest>());
        }

        [Fact]
        public void OpeningTheWorkspaceLoadsTheWorkstationAndListsTheReceivedPacks()
        {
            var pack = new OffsiteReceivedDTO { Id = Guid.NewGuid(), UniqueCode = "PK1", IsTrackable = true };

            OpenWorkspace(pack);

            Assert.Contains(Main, _kit.Parts.ViewsIn("TransferMainDisplayRegion"));
            // At least two workstation requests are sent on opening; the test fixes only the lower
            // bound.
            Assert.True(ScreenKit.Sent<GetTransferWorkstationRequest>().Length >= 2);
            var search = ScreenKit.Sent<SearchOffsiteReceivedRequest>().Single();
            // The first page is requested with a page size of 25.
            Assert.Equal(25, search.EntityFilter.PageSize);
            Assert.Same(pack, Main.Results.Single());
            // These flags follow the default workstation answer, in which receive, return and
            // trolley are turned on.
            Assert.True(Main.IsTransferReceive);
            Assert.True(Main.IsTransferReturn);
            Assert.True(Main.IsTrolleyVisible);
            Assert.False(Main.IsTransferDelivered);
            // Not on a logistics route: no next-delivery check is sent.
            Assert.Empty(ScreenKit.Sent<GetNextScheduledJobForTransferPointRequest>());
        }

        [Fact]
        public void QuickFindSearchesFromTheFirstPageAndTheFilterOpensWithTheCurrentFilter()
        {
            OpenWorkspace();
            // The page is moved to 3 so the quick find can be seen to start again from page 1.
            Main.PageNumber = 3;

            Main.QuickFindFilter = "PK9";
            Main.QuickFindFilterCommand.Execute(null);
            var quick = ScreenKit.Sent<SearchOffsiteReceivedRequest>().Last();
            Assert.Equal("PK9", quick.EntityFilter.QuickFind);
            Assert.Equal(1, quick.EntityFilter.PageNumber);

            Main.ClearQuickFilterCommand.Execute(null);
            // Clearing the quick find searches again with an empty string, not null.
            Assert.Equal(string.Empty, ScreenKit.Sent<SearchOffsiteReceivedRequest>().Last().EntityFilter.QuickFind);

            var filterView = _kit.Parts.AddView("TransferFilterView");
            Main.FilterCommand.Execute(null);
            Assert.Single(filterView.NavigatedTo);
            // The filter popup is given Main's own Filter object as context rather than a copy.
            Assert.Same(Main.Filter, _kit.Parts.Regions.Regions["PopupRegion"].Context);
            // That filter holds no quick find text once the quick find has been cleared.
            Assert.Null(Main.Filter.QuickFind);
        }

        [Fact]
        public void AReceiptClearsTheFilterAndListsTheReceivedPacksAgain()
        {
            OpenWorkspace();
            Main.QuickFindFilter = "PK9";
            Main.QuickFindFilterCommand.Execute(null);
            // Counts the searches so far, so the receipt's own search can be told apart.
            var searches = ScreenKit.Sent<SearchOffsiteReceivedRequest>().Length;

            // A published receipt makes the main view search again.
            _kit.Parts.Events.GetEvent<CompositePresentationEvent<TransferReceiveDTO>>().Publish(new TransferReceiveDTO());

            var sent = ScreenKit.Sent<SearchOffsiteReceivedRequest>();
            Assert.True(sent.Length > searches);
            // The new search uses the default filter and an empty quick find, dropping the "PK9"
            // set above.
            Assert.True(sent.Last().EntityFilter.IsDefaultFilter);
            Assert.Equal(string.Empty, sent.Last().EntityFilter.QuickFind);
        }

        [Fact]
        public void TheFilterPopupListsThePacksOfThePrioritiesPickedAndASortAloneIsNoFilter()
        {
            // The minimum records per page setting is given as "25" for the filter screen.
            _kit.Settings(system: new Dictionary<SystemSettingEnum, string> { { SystemSettingEnum.MinimumRecordsPerPage, "25" } });
            OpenWorkspace();
            // The filter popup is registered with its real view model so its commands can be run.
            var filter = (TransferFilterViewModel)_kit.Parts.AddView("TransferFilterView", _kit.Parts.Get<ITransferFilterViewModel>());
            Main.FilterCommand.Execute(null);

            filter.GridDisplaySortOrder = DisplayOrderEnum.Code;
            filter.SearchCommand.Execute(null);
            var sorted = ScreenKit.Sent<SearchOffsiteReceivedRequest>().Last().EntityFilter;
            Assert.Equal(DisplayOrderEnum.Code, sorted.GridDisplaySortOrder);
            // A sort order on its own still counts as the default filter.
            Assert.True(sorted.IsDefaultFilter);

            ((InteractionRequest<Confirmation>)filter.SelectedItemRequest).Raised += (s, e) =>
            {
                // Plays the priority picker. It marks "Urgent" in the offered list, confirms the
                // choice and calls back.
                var pick = (Confirmation)e.Context;
                ((List<SelectedItemViewModel>)pick.Content).Single(i => i.Name == "Urgent").IsSelected = true;
                pick.Confirmed = true;
                e.Callback();
            };
            filter.SelectPriorityCommand.Execute(null);
            filter.SearchCommand.Execute(null);
            var picked = ScreenKit.Sent<SearchOffsiteReceivedRequest>().Last().EntityFilter;
            // The chosen priority is the only entry in PriorityList, and choosing one makes the
            // filter non-default.
            Assert.Equal(PackPriorityEnum.Urgent, picked.PriorityList.Single());
            Assert.False(picked.IsDefaultFilter);
        }

        [Fact]
        public void AWorkstationWithoutATransferPointIsToldToBeAssigned()
        {
            // A workstation response with no entity means no transfer point is assigned.
            StandInServer.SetAnswer<GetTransferWorkstationRequest>(new TransferWorkstationResponse());

            OpenWorkspace();

            // The user is told under the title "Settings" that the workstation is not configured,
            // and receiving stays off.
            Assert.Contains(_kit.Notices, n => n.Title == "Settings" && n.Content.ToString().Contains("not configured"));
            Assert.False(Main.IsTransferReceive);
        }

        [Fact]
        public void TheMovementButtonsAskForTheOperatorScanOfTheirPermission()
        {
            OpenWorkspace();
            // Registering the four movement popups lets the test show that none of them opens.
            var popups = new[] { "TransferReceivePackView", "TransferDeliverPackView", "SelectTransferPointView", "TransferReturnPackView" }
                .Select(v => _kit.Parts.AddView(v)).ToList();

            Main.ReceiveCommand.Execute(null);
            Main.DeliverCommand.Execute(null);
            Main.TransferCommand.Execute(null);
            Main.ReturnCommand.Execute(null);

            // Each movement command raises an operator scan for its own permission, in the order
            // run. No popup is navigated while those scans stand unanswered.
            Assert.Equal(new[] { PermissionEnum.TransferReceive, PermissionEnum.TransferDeliver, PermissionEnum.TransferTransfer, PermissionEnum.TransferReturn }, _kit.ScannedFor());
            Assert.All(popups, p => Assert.Empty(p.NavigatedTo));
        }

        [Fact]
        public void PuttingPacksIntoAStoreLocationLeavesOutTrolleysAndAsksForTheOperator()
        {
            var onShelf = new OffsiteReceivedDTO { Id = Guid.NewGuid(), UniqueCode = "PK1", IsTrackable = true, ParentType = TrackedEntityTypeEnum.Pack };
            var onTrolley = new OffsiteReceivedDTO { Id = Guid.NewGuid(), UniqueCode = "PK2", IsTrackable = true, ParentType = TrackedEntityTypeEnum.Trolley };
            var untracked = new OffsiteReceivedDTO { Id = Guid.NewGuid(), UniqueCode = "NT1", IsTrackable = false, ParentType = TrackedEntityTypeEnum.Pack };
            OpenWorkspace(onShelf, onTrolley, untracked);

            // A non-trackable pack alone gives nothing that can go into a store location, so the
            // command is disabled.
            Main.SetSelectedResults(new[] { untracked });
            Assert.False(Main.AddItemToStoreLocationCommand.CanExecute(null));

            string message = null;
            ((InteractionRequest<Confirmation>)Main.ConfirmInteractionRequest).Raised += (s, e) =>
            {
                message = e.Context.Content.ToString();
                ((Confirmation)e.Context).Confirmed = true;
                e.Callback();
            };
            // Of these three packs, only the tracked one that is not on a trolley qualifies.
            Main.SetSelectedResults(new[] { onShelf, onTrolley, untracked });
            Main.AddItemToStoreLocationCommand.Execute(null);

            // The message counts the two packs left out, then lists each one by its code with the
            // reason: one on a trolley, one non-trackable.
            Assert.StartsWith("2 item/s will not be included", message);
            Assert.Contains("PK2 - : The item is on a trolley.", message);
            Assert.Contains("NT1 - : The item is non-trackable.", message);
            // After confirming, an operator scan for TransferTransfer2 is raised, and no store
            // location request is sent before the scan is answered.
            Assert.Equal(new[] { PermissionEnum.TransferTransfer2 }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SetPackOffsiteStoreLocationRequest>());
        }

        [Fact]
        public void TheRibbonLaunchesOtherModulesScreensBehindTheirOperatorScan()
        {
            var transfer = OpenWorkspace();
            // Launchers exposed on the ITransferViewModel interface.
            var commands = new ICommand[]
            {
                transfer.AssignWorkstationCommand, transfer.NTPMaintenanceCommand, transfer.PacksInSSDCommand,
                transfer.ReprintCommand, transfer.ConsultantPreferencesCommand, transfer.ManageStoreLocationCommand,
                transfer.InventoryViewCommand
            };
            var ribbon = (TransferViewModel)transfer;

            // Four more launchers are reached only through the concrete TransferViewModel, and all
            // eleven run in sequence.
            foreach (var command in commands.Concat(new[] { ribbon.PackDurationCommand, ribbon.PackActivityCommand, ribbon.ActiveDespatchTrolleyCommand, ribbon.ResetTrolleyCommand }))
            {
                command.Execute(null);
            }

            // Each launcher asks for an operator scan with its own permission, in the order run.
            // No popup is opened before the scans are answered.
            Assert.Equal(new[]
            {
                PermissionEnum.TransferAssignWorkstation, PermissionEnum.TransferNTPMaintenance, PermissionEnum.TransferPacksInSSD,
                PermissionEnum.TransferReprint, PermissionEnum.ConsultantPreferencesManagement, PermissionEnum.TransferStoreManagement,
                PermissionEnum.OffsiteInventoryView, PermissionEnum.TransferPackDurationReport, PermissionEnum.PackTransferActivityReport,
                PermissionEnum.ActiveDespatchTrolley, PermissionEnum.TrolleyReset
            }, _kit.ScannedFor());
            Assert.Empty(_kit.Parts.ViewsIn("PopupRegion"));
        }
        [Fact]
        public void LoadingATrolleyPicksItFromTheSitesTrolleysScansItAndAsksForTheOperator()
        {
            var trolley = new TrolleyHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "TR4" };
            // The site's list of available trolleys holds one, "TR4", and scanning it succeeds.
            StandInServer.SetAnswer<GetAvailableTrolleyListForSiteRequest>(new TrolleyListResponse { Entities = new List<TrolleyHeaderDTO> { trolley } });
            StandInServer.SetAnswer<GetTrolleyScanRequest>(new TrolleyScanResponse { ScanTrolleyResult = new ScanTrolleyResultDTO { Status = ScanStatusEnum.Success, Trolley = trolley } });
            OpenWorkspace();
            var load = _kit.Parts.AddView("TransferTrolleyLoadView");
            ((InteractionRequest<Confirmation>)Main.SelectTrolley).Raised += (s, e) =>
            {
                var choice = (Confirmation)e.Context;
                choice.Content = trolley.Id;
                choice.Confirmed = true;
                e.Callback();
            };

            Main.SelectTrolleyCommand.Execute(null);

            // The list is requested with the workstation's transfer point as the site.
            Assert.Equal(TransferPoint, ScreenKit.Sent<GetAvailableTrolleyListForSiteRequest>().Single().TransferSiteId);
            var scan = ScreenKit.Sent<GetTrolleyScanRequest>().Single();
            // The picked trolley's code is scanned as if entered by hand, under the transfer
            // trolley load process area.
            Assert.Equal("TR4", scan.ScannedCode);
            Assert.Equal(ScanProcessAreaEnum.TransferTransferTrolleyLoad, scan.Process);
            // A successful scan leads to an operator scan for loading packs, and the load view is
            // not opened until that scan is answered.
            Assert.Equal(new[] { PermissionEnum.TransferTrolleyLoadPack }, _kit.ScannedFor());
            Assert.Empty(load.NavigatedTo);
        }

        [Fact]
        public void AWorkstationWithPacksLeftPendingOffersToFinishTheReturn()
        {
            // Return is allowed but still pending, and the trolley is not allowed.
            StandInServer.SetAnswer<GetTransferWorkstationRequest>(new TransferWorkstationResponse
            {
                Entity = new TransferWorkstationDTO { Id = Guid.NewGuid(), TransferPointId = TransferPoint, IsReturn = true, IsReturnPending = true }
            });

            OpenWorkspace();

            // A pending return replaces the return action: pending shows, return is hidden, and
            // the trolley stays hidden since AllowTrolley is unset.
            Assert.True(Main.IsTransferReturnPending);
            Assert.False(Main.IsTransferReturn);
            Assert.False(Main.IsTrolleyVisible);
        }
    }
}
