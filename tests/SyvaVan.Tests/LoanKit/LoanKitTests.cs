/*
 * Composes the loan kit screens and their services in a ScreenKit with a main and a popup region.
 * It answers every lookup the order screens load with an empty list and gives the workstation a
 * known transfer point. Tests open a screen through a helper that first sets the answer the screen
 * loads, then act on its commands. They check the requests ScreenKit.Sent records, the views
 * navigated to, the notices shown and the permissions _kit.ScannedFor reports. Commands guarded by
 * a permission stop at the operator scan here, so tests check which permission was asked for and
 * that no save follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.LoanKit.Models;
using SyvaVan.Client.Modules.LoanKit.Services;
using SyvaVan.Client.Modules.LoanKit.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Loan;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.Loan;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Loan;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.LoanKit
{
    /// <summary>
    /// The loan kit module's screens through their view models, composed by MEF with the real
    /// services and the server stand-in: the order list and its shortcuts, adding, editing,
    /// approving sets, paperwork and history.
    /// </summary>
    public sealed class LoanKitTests : IDisposable
    {
        /// <summary>
        /// Static, so it is one Guid for every test in the class. The workstation answer returns
        /// it, and tests compare the order search's filter and a new order's transfer point against
        /// it.
        /// </summary>
        private static readonly Guid TransferPoint = Guid.NewGuid();
        /// <summary>
        /// xUnit builds the class anew for each test and calls Dispose after it, so each test gets
        /// a fresh kit.
        /// </summary>
        private readonly ScreenKit _kit;

        public LoanKitTests()
        {
            // Lists the view models and services composed for these tests, and the two regions
            // screens are opened in.
            _kit = new ScreenKit(new[]
            {
                typeof(LoanKitModuleViewModel), typeof(LoanKitModuleFilterViewModel), typeof(LoanKitOrderAddViewModel),
                typeof(LoanKitOrderEditViewModel), typeof(ApproveLoanKitViewModel), typeof(LoanKitOrderHistoryViewModel),
                typeof(LoanKitDataService), typeof(LoanKitPrintService), typeof(LookupsDataService), typeof(CommonViewModel), typeof(MenuItemViewModel),
                typeof(DirectPrintService), typeof(LocalReportDataService), typeof(EmbeddedPrintService),
                typeof(EmbeddedPrintDisplayService), typeof(BarcodeService)
            }, "MainRegion", "PopupRegion");
            // The lookups the order screens list: none.
            StandInServer.SetAnswer<GetLoanKitReasonLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetAllSupplierRequest>(new SupplierListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetAllOperatorRequest>(new OperatorListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetAllConsultantRequest>(new ConsultantListResponse { Entities = new List<ConsultantListDTO>() });
            StandInServer.SetAnswer<GetAllProcedureRequest>(new ProcedureListResponse { Entities = new List<ProcedureListDTO>() });
            StandInServer.SetAnswer<GetAllTransferLocationsByDefaultSiteRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem>() });
            // The order list's first search uses this TransferPointId, as the order list test
            // checks.
            StandInServer.SetAnswer<GetTransferWorkstationRequest>(new TransferWorkstationResponse { Entity = new TransferWorkstationDTO { TransferPointId = TransferPoint, TransferPointName = "Theatres" } });
        }

        public void Dispose()
        {
            _kit.Dispose();
        }

        /// <summary>
        /// Sets the answer the list loads on opening before opening it, so Results hold exactly the
        /// given orders; with no orders the list is empty.
        /// </summary>
        private LoanKitModuleViewModel OpenOrders(params LoanKitHeaderDTO[] orders)
        {
            StandInServer.SetAnswer<SearchLoanKitRequest>(new SearchLoanKitResponse { Entities = orders.ToList() });
            return (LoanKitModuleViewModel)_kit.Open<ILoanKitModuleViewModel>("MainRegion", "LoanKitModuleView");
        }

        private LoanKitOrderEditViewModel OpenOrder(LoanKitFullDTO order)
        {
            StandInServer.SetAnswer<GetLoanKitRequest>(new LoanKitResponse { Entity = order });
            // The order's Id goes in as the id query parameter, and the edit screen asks for that
            // order; the GetLoanKitRequest's EntityId shows this.
            return (LoanKitOrderEditViewModel)_kit.Open<ILoanKitOrderEditViewModel>("PopupRegion", "LoanKitOrderEditView", null, "?id=" + order.Id);
        }

        /// <summary>
        /// Plays the user on a confirmation dialog. When the request is raised, the action fills in
        /// and confirms the Confirmation in the context, then the callback hands control back to
        /// the screen. The cast means it only fits requests of type InteractionRequest of
        /// Confirmation.
        /// </summary>
        private static void Answer(IInteractionRequest request, Action<Confirmation> user)
        {
            ((InteractionRequest<Confirmation>)request).Raised += (s, e) =>
            {
                user((Confirmation)e.Context);
                e.Callback();
            };
        }

        [Fact]
        public void WithoutTheLoanKitLicenceTheMenuDoesNotOpenTheOrderList()
        {
            var orders = _kit.Parts.AddView("LoanKitModuleView");

            // Without the licence the list view is never navigated to, and a single notice
            // explains why.
            _kit.Parts.Get<IMenuItemViewModel>().ShowLoanKitCommand.Execute(null);

            Assert.Empty(orders.NavigatedTo);
            Assert.Equal("Module Not Licensed", _kit.Notices.Single().Title);
        }

        [Fact]
        public void TheOrderListSearchesTheWorkstationsTransferPointAndFiltersByQuickFindOrFilter()
        {
            var order = new LoanKitHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "LK1" };

            var orders = OpenOrders(order);

            // The search made on opening filters by the workstation's transfer point.
            Assert.Equal(TransferPoint, ScreenKit.Sent<SearchLoanKitRequest>().Single().EntityFilter.TransferPointId);
            Assert.Same(order, orders.Results.Single());

            orders.QuickFindFilter = "LK1";
            orders.QuickFindFilterCommand.Execute(null);
            // The quick find search is the most recent one sent.
            Assert.Equal("LK1", ScreenKit.Sent<SearchLoanKitRequest>().Last().EntityFilter.QuickFind);

            var filterView = _kit.Parts.AddView("LoanKitModuleFilterView");
            // Opens the filter view in the popup region with the list's own Filter object as its
            // context. That filter's QuickFind is still empty after the quick find ran.
            orders.FilterCommand.Execute(null);
            Assert.Single(filterView.NavigatedTo);
            Assert.Same(orders.Filter, _kit.Parts.Regions.Regions["PopupRegion"].Context);
            Assert.Equal(string.Empty, orders.Filter.QuickFind);
        }

        [Fact]
        public void TheOrderFilterLoadsItsListsAndNamesEachStatusItOffers()
        {
            // Opened directly with an empty filter object as its context.
            var filter = _kit.Open<ILoanKitModuleFilterViewModel>("PopupRegion", "LoanKitModuleFilterView", new LoanKitFilterDTO());
            var screen = (LoanKitModuleFilterViewModel)filter;

            Assert.Single(ScreenKit.Sent<GetLoanKitReasonLookupListRequest>());
            Assert.Single(ScreenKit.Sent<GetAllConsultantRequest>());
            Assert.Single(ScreenKit.Sent<GetAllProcedureRequest>());
            Assert.False(screen.IsTransferPointNotSet);
            Assert.Contains("Pending booking", screen.LoanKitStatuses.Select(s => s.Description));
            // Fails if any two offered statuses share a description.
            Assert.Equal(screen.LoanKitStatuses.Count, screen.LoanKitStatuses.Select(s => s.Description).Distinct().Count());
        }

        [Fact]
        public void EditingTheSelectedOrderAsksForTheOperatorScanAndNothingElse()
        {
            var order = new LoanKitHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "LK1" };
            var orders = OpenOrders(order);
            var edit = _kit.Parts.AddView("LoanKitOrderEditView");
            // Edit is disabled until a row is selected.
            Assert.False(orders.EditCommand.CanExecute(null));

            orders.SetSelectedResults(new[] { order });
            orders.EditCommand.Execute(null);

            // Edit asks only for the scan of the view permission; with no scan given, the edit
            // view is never navigated to.
            Assert.Equal(new[] { PermissionEnum.LoanKitOrderView }, _kit.ScannedFor());
            Assert.Empty(edit.NavigatedTo);
        }

        [Fact]
        public void AnOrderIsLoadedAndItsStatusMovedOnThroughTheStatusesItMayTake()
        {
            var order = new LoanKitFullDTO { Id = Guid.NewGuid(), UniqueCode = "LK1", Description = "Hip set", Status = LoanKitStatusEnum.Pending, Packs = new List<LoanKitPackDTO>() };
            var edit = OpenOrder(order);
            Assert.Equal(order.Id, ScreenKit.Sent<GetLoanKitRequest>().Single().EntityId);
            Assert.Equal("Edit Loan Kit Order", edit.Title);

            EditLoanKitStatusData offered = null;
            // The dialog's Content carries the offered statuses. The user picks Red flagged with a
            // comment. The screen maps that text back to LoanKitStatusEnum.RedFlagged and marks
            // the model changed, with the comment as its reason.
            Answer(edit.EditLoanKitStatus, dialog =>
            {
                offered = (EditLoanKitStatusData)dialog.Content;
                offered.Selected = "Red flagged";
                offered.Comment = "Missing screws";
                dialog.Confirmed = true;
            });
            edit.ChangeStatusCommand.Execute(null);

            // From Pending, the offer is the current status, then Cancelled, then Red flagged, in
            // that order.
            Assert.Equal(new[] { "Pending", "Cancelled", "Red flagged" }, offered.Statuses);
            Assert.Equal(LoanKitStatusEnum.RedFlagged, edit.Status);
            Assert.True(edit.Model.IsStatusChanged);
            Assert.Equal("Missing screws", edit.Model.StatusReason);

            // Saving needs the edit permission, so it stops at the scan and no SaveLoanKitRequest
            // is sent.
            edit.SaveStayOpenCommand.Execute(null);
            Assert.Equal(new[] { PermissionEnum.LoanKitOrderEdit }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SaveLoanKitRequest>());
        }

        [Fact]
        public void WithoutTheirPermissionsAnOrdersSetsCannotBeChangedNorItsPaperworkPrinted()
        {
            var set = new LoanKitPackDTO { Id = Guid.NewGuid() };
            var edit = OpenOrder(new LoanKitFullDTO { Id = Guid.NewGuid(), Status = LoanKitStatusEnum.Pending, Packs = new List<LoanKitPackDTO> { set } });
            edit.SelectedSet = set;

            // Each of these set commands is disabled while a set is selected.
            Assert.False(edit.AddSetCommand.CanExecute(null));
            Assert.False(edit.RemoveSetCommand.CanExecute(null));
            Assert.False(edit.ApproveSetCommand.CanExecute(null));
            Assert.False(edit.PrintPaperworkCommand.CanExecute(null));
            // Giving the set an approval date and a pack still leaves the tag label command
            // disabled.
            set.ApprovalDate = DateTime.Today;
            set.PackId = Guid.NewGuid();
            Assert.False(edit.PrintTagLabelCommand.CanExecute(null));
        }

        [Fact]
        public void ASetWithAPackOpensTheImageAndDocumentAssistForThatPack()
        {
            var set = new LoanKitPackDTO { Id = Guid.NewGuid() };
            var assist = _kit.Parts.AddView("ImageDocumentAssistView");
            var edit = OpenOrder(new LoanKitFullDTO { Id = Guid.NewGuid(), Status = LoanKitStatusEnum.Pending, Packs = new List<LoanKitPackDTO> { set } });
            edit.SelectedSet = set;
            // Disabled while the set has no PackId.
            Assert.False(edit.ImageAndDocAssistCommand.CanExecute(null));

            set.PackId = Guid.NewGuid();
            edit.ImageAndDocAssistCommand.Execute(null);

            // The pack's Id reaches the assist view as its id parameter.
            Assert.Equal(set.PackId.ToString(), assist.NavigatedTo.Single().Parameters["id"]);
        }

        [Fact]
        public void ANewOrderIsCheckedBeforeItsSaveAwaitsTheOperatorScan()
        {
            var add = (LoanKitOrderAddViewModel)_kit.Open<ILoanKitOrderAddViewModel>("PopupRegion", "LoanKitOrderAddView");
            Assert.Single(ScreenKit.Sent<GetLoanKitReasonLookupListRequest>());
            Assert.Equal(LoanKitStatusEnum.NotComplete, add.Status);
            Assert.Equal("Not complete", add.StatusDescription);

            // With no description, the save stops before the operator scan. Once a description is
            // given, the save reaches the scan of LoanKitSaveII.
            add.SaveCommand.Execute(null);
            Assert.Empty(_kit.OperatorScans);

            add.Description = "Hip set";
            add.SaveCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.LoanKitSaveII }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SaveLoanKitRequest>());
        }

        [Fact]
        public void ANewOrderIsMarkedCompleteOnlyOnceEveryDetailTheOrderNeedsIsGiven()
        {
            var add = (LoanKitOrderAddViewModel)_kit.Open<ILoanKitOrderAddViewModel>("PopupRegion", "LoanKitOrderAddView");
            EditLoanKitStatusData offered = null;
            string shown = null;
            Answer(add.EditLoanKitStatus, dialog =>
            {
                offered = (EditLoanKitStatusData)dialog.Content;
                shown = offered.Selected;
                offered.Selected = offered.Statuses.Single();
                dialog.Confirmed = true;
            });
            add.Description = "Hip set";
            add.ReasonForLoanId = Guid.NewGuid();
            add.SupplierId = Guid.NewGuid();
            add.ExternalReference = "EXT1";
            add.RequiredDate = DateTime.Today;
            add.PONumber = "PO1";
            add.ExpectedReturnDate = DateTime.Today.AddDays(7);
            add.TransferPointId = TransferPoint;
            // With every detail but the theatre date filled in, the status change is still
            // disabled.
            Assert.False(add.ChangeStatusCommand.CanExecute(null));

            add.TheatreDate = DateTime.Today.AddDays(1);
            // Once the theatre date is set, the dialog shows the current Not complete status and
            // offers only Complete. Picking Complete moves the order on.
            add.ChangeStatusCommand.Execute(null);

            Assert.Equal("Not complete", shown);
            Assert.Equal(new[] { "Complete" }, offered.Statuses);
            Assert.Equal(LoanKitStatusEnum.Complete, add.Status);
            Assert.Equal("Complete", add.StatusDescription);
        }

        [Fact]
        public void ApprovingASetSearchesPacksWithTheirLoanKitsAndShowsTheChosenPacksItems()
        {
            var order = new LoanKitFullDTO { Id = Guid.NewGuid(), Packs = new List<LoanKitPackDTO> { new LoanKitPackDTO { Id = Guid.NewGuid() } } };
            var pack = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "PK1", IsActive = true };
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { pack } });
            StandInServer.SetAnswer<GetPackRequest>(new PackResponse { Entity = new PackFullDTO { Items = new List<PackItemDTO> { new PackItemDTO() } } });
            // The approval screen takes the order as its context and selects its only set. It
            // sends no pack search until asked.
            var approve = (ApproveLoanKitViewModel)_kit.Open<IApproveLoanKitViewModel>("PopupRegion", "ApproveLoanKitView", order);
            Assert.Same(order.Packs.Single(), approve.SelectedLoanKit);
            Assert.Empty(ScreenKit.Sent<SearchPackRequest>());

            approve.QuickFindFilter = "PK1";
            approve.QuickFindFilterCommand.Execute(null);
            // Selecting a result fetches that pack's full record and lists its items.
            approve.SelectedResult = approve.Results.Single();

            var search = ScreenKit.Sent<SearchPackRequest>().Single();
            Assert.Equal("PK1", search.EntityFilter.QuickFind);
            // Pack searches from this screen ask for each pack's loan kit reference.
            Assert.True(search.IncludeLoanKitReferenceInResponse);
            Assert.Equal(pack.Id, ScreenKit.Sent<GetPackRequest>().Single().EntityId);
            Assert.Single(approve.PackItems);
            // Neither using the chosen pack nor cloning it is enabled here.
            Assert.False(approve.SelectExistingCommand.CanExecute(null));
            Assert.False(approve.ClonePackCommand.CanExecute(null));
        }

        [Fact]
        public void ThePaperworkIsFetchedAndShownOnScreenWhenTheWorkstationHasNoLaserPrinter()
        {
            var orderId = Guid.NewGuid();
            var paperwork = new LoanKitPaperworkResponse { IsSuccess = true };
            StandInServer.SetAnswer<GetLoanKitPaperworkRequest>(paperwork);
            var display = _kit.Parts.AddView("DisplayLoanKitOrderView");

            // DisplayPaperwork fetches the order's paperwork and navigates to the display view,
            // passing the copy count as the text parameter NumberOfCopies.
            _kit.Parts.Get<ILoanKitPrintService>().DisplayPaperwork(orderId, 2);

            Assert.Equal(orderId, ScreenKit.Sent<GetLoanKitPaperworkRequest>().Single().EntityId);
            Assert.Equal("2", display.NavigatedTo.Single().Parameters["NumberOfCopies"]);
        }

        [Fact]
        public void TheTrayTagsOfTheChosenPacksAreFetchedAndShownOnScreenWhenTheWorkstationHasNoTagPrinter()
        {
            var packId = Guid.NewGuid();
            var tags = new List<PackTagLabelDTO> { new PackTagLabelDTO() };
            StandInServer.SetAnswer<GetPackTagLabelRequest>(new PackTagLabelResponse { IsSuccess = true, Entities = tags });
            var display = _kit.Parts.AddView("DisplayTrayTagView");

            // The labels are fetched for the given pack ids, and the returned list itself, the
            // same reference, becomes the popup region's context.
            _kit.Parts.Get<ILoanKitPrintService>().DisplayTagLabels(new[] { packId }, 3);

            Assert.Equal(new[] { packId }, ScreenKit.Sent<GetPackTagLabelRequest>().Single().PackIds);
            Assert.Equal("3", display.NavigatedTo.Single().Parameters["NumberOfCopies"]);
            Assert.Same(tags, _kit.Parts.Regions.Regions["PopupRegion"].Context);
        }

        [Fact]
        public void AnOrdersHistoryIsSearchedForThatOrder()
        {
            var orderId = Guid.NewGuid();
            // The history screen reads id, UniqueCode and Description from its query string, and
            // the id goes into the search filter as LoanKitId.
            var history = _kit.Open<ILoanKitOrderHistoryViewModel>("PopupRegion", "LoanKitOrderHistoryView", null, "?id=" + orderId + "&UniqueCode=LK1&Description=Hip set");
            var screen = (LoanKitOrderHistoryViewModel)history;

            Assert.Equal(orderId, ScreenKit.Sent<SearchLoanKitHistoryRequest>().Single().EntityFilter.LoanKitId);
            Assert.Equal("LK1", screen.UniqueCode);
            Assert.Equal("Hip set", screen.Description);
        }

        [Fact]
        public void EndingTheSessionFinishesTheOperatorsProcess()
        {
            var orders = OpenOrders();
            var finished = 0;
            // Counts each OperatorProcessCompleteEvent published from here on.
            _kit.Parts.Events.GetEvent<OperatorProcessCompleteEvent>().Subscribe(o => finished++);

            // The command publishes the event exactly once and leaves the list without a session
            // user.
            orders.SessionEndCommand.Execute(null);

            Assert.Equal(1, finished);
            Assert.False(orders.IsSessionUser);
        }

        [Fact]
        public void TheOrderListHandlesSessionEventsOnceAndNoneOnceLeft()
        {
            var orders = OpenOrders();
            var finished = 0;
            _kit.Parts.Events.GetEvent<OperatorProcessCompleteEvent>().Subscribe(o => finished++);

            // Published straight onto the event rather than through the command, the end-session
            // event is still handled by the open list.
            _kit.Parts.Events.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.EndSession);
            Assert.Equal(1, finished);

            ((Microsoft.Practices.Prism.IActiveAware)orders).IsActive = false;
            _kit.Parts.Events.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.EndSession);

            Assert.Equal(2, finished);
        }

        [Fact]
        public void TheOrderListsSessionAndShortcutsAskForTheOperatorScanOfTheirPermission()
        {
            var order = new LoanKitHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "LK1", Description = "Hip set" };
            var orders = OpenOrders(order);
            // Each command is run in turn with this one order selected.
            orders.SetSelectedResults(new[] { order });

            orders.SessionStartCommand.Execute(null);
            orders.ViewHistoryCommand.Execute(null);
            orders.AddCommand.Execute(null);
            orders.ConsultantManageCommand.Execute(null);
            orders.ProcedureManageCommand.Execute(null);
            orders.ViewArchiveCommand.Execute(null);
            orders.ReportPackHistoryCommand.Execute(null);
            orders.ReportPackDurationCommand.Execute(null);

            // Each command asks for its own permission, in the order run, and none of them goes
            // on. No session is started and no popup view is opened.
            Assert.Equal(new[]
            {
                PermissionEnum.SessionsStart, PermissionEnum.LoanKitOrderHistory, PermissionEnum.LoanKitOrderCreate,
                PermissionEnum.LoanKitConsultantMngmt, PermissionEnum.LoanKitProcedureMngmt, PermissionEnum.LoanKitRetrieveArchive,
                PermissionEnum.LoanKitPackHistoryReport, PermissionEnum.LoanKitPackDurationReport
            }, _kit.ScannedFor());
            Assert.False(orders.IsSessionUser);
            Assert.Empty(_kit.Parts.ViewsIn("PopupRegion"));
        }
    }
}
