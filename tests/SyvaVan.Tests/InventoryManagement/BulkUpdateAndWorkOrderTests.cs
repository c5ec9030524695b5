/*
 * Drives two inventory popups through MEF-composed parts: the bulk update screen, opened on two
 * grid rows with their ids in the query, and the work order screen. Each test sets the server's
 * answers with StandInServer.SetAnswer, runs the screen's save path, then checks the requests the
 * server received, read through Sent, and the events the screen published, which the constructor
 * collects into fields. Because the save stops at the operator scan, the assertions check that no
 * save request was sent and which permission the scan asked for.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.InventoryScreens
{
    /// <summary>
    /// Bulk update of the selected items' details, and raising a work order for a scanned item.
    /// Nobody is signed in, so each save stops at the operator scan it needs.
    /// </summary>
    public sealed class BulkUpdateAndWorkOrderTests : InventoryParts
    {
        /// <summary>
        /// Resolved by assembly-qualified name at run time rather than with typeof, then handed to
        /// the base constructor as one of the screens MEF composes.
        /// </summary>
        private static readonly Type WorkOrderScreen = Type.GetType("SyvaVan.Client.Modules.InventoryManagement.ViewModels.WorkOrderViewModel, SyvaVan.Client.Modules.InventoryManagement");
        private readonly List<ShowConfirmationEventArgs> _questions = new List<ShowConfirmationEventArgs>();
        private readonly List<ShowNotificationEventArgs> _notices = new List<ShowNotificationEventArgs>();
        /// <summary>
        /// Holds only the latest operator-scan request. It stays null when none is published, which
        /// the all-fail test relies on.
        /// </summary>
        private OperatorRequirements _operatorAsked;

        public BulkUpdateAndWorkOrderTests()
            : base(typeof(InventoryUpdateViewModel), WorkOrderScreen)
        {
            // Subscribe without a thread option uses Prism's publisher-thread delivery. These
            // handlers therefore run inside the publish call, so assertions made straight after a
            // save already see what was raised.
            Parts.Events.GetEvent<ShowConfirmationEvent>().Subscribe(q => _questions.Add(q));
            Parts.Events.GetEvent<ShowNotifcationEvent>().Subscribe(n => _notices.Add(n));
            Parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => _operatorAsked = r);
        }

        /// <summary>
        /// The first row has a position, so the failure text can be checked as code, description
        /// and position; the second row has none. xUnit builds a new test object for each test, so
        /// the ids are fresh every time.
        /// </summary>
        private readonly InventoryGridDTO _ortho = new InventoryGridDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY01", Description = "Ortho Tray", Position = "Theatre 2" };
        private readonly InventoryGridDTO _eye = new InventoryGridDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY02", Description = "Eye Set" };

        private InventoryUpdateViewModel BulkUpdate()
        {
            var screen = (InventoryUpdateViewModel)Screen<IInventoryUpdateViewModel>("InventoryUpdateView");
            // The popup region's context holds the selected rows and must be set before Navigate.
            // The query repeats id once per selected row, in the same order as the list.
            Parts.Regions.Regions["PopupRegion"].Context = new List<InventoryGridDTO> { _ortho, _eye };
            Parts.Navigate("PopupRegion", "InventoryUpdateView?id=" + _ortho.Id + "&id=" + _eye.Id);
            return screen;
        }

        [Fact]
        public void MakingItemsTrackableIsCheckedFirstAndOnlyThePassingItemsGoOnToTheSave()
        {
            var screen = BulkUpdate();
            StandInServer.SetAnswer<InventoryBulkUpdateValidateRequest>(new InventoryBulkUpdateValidateResponse
            {
                FailedPacks = new InventoryBulkUpdateValidateDTO { PackIds = new List<Guid> { _ortho.Id } }
            });
            screen.IsTrackable = true;

            screen.Save();

            // The check is sent for both selected ids before any save, together with the trackable
            // status the user chose.
            var check = Sent<InventoryBulkUpdateValidateRequest>().CheckPacks;
            Assert.Equal(new[] { _ortho.Id, _eye.Id }, check.PackIds);
            Assert.True(check.NewTrackableStatus);
            // The confirmation lists the failing row as its code, description and position,
            // separated by two spaces.
            Assert.Contains("TRAY01  Ortho Tray  Theatre 2", (string)_questions.Single().Content);

            // Confirming goes on with the save, which then waits for an operator scan holding the
            // bulk update permission, so no bulk update request reaches the server.
            _questions.Single().CallbackWithConfirmation(true);

            Assert.Empty(StandInServer.ReceivedRequests.OfType<InventoryBulkUpdateRequest>());
            Assert.Equal(new[] { PermissionEnum.InventoryBulkUpdate }, _operatorAsked.PermissionsRequired);
        }

        [Fact]
        public void ThePassingItemsAreSavedWithTheSlaPeriodTypedIn()
        {
            var screen = BulkUpdate();
            StandInServer.SetAnswer<InventoryBulkUpdateValidateRequest>(new InventoryBulkUpdateValidateResponse
            {
                FailedPacks = new InventoryBulkUpdateValidateDTO { PackIds = new List<Guid> { _ortho.Id } }
            });
            screen.IsTrackable = true;
            screen.SLADays = 2;
            screen.SLAHours = 5;

            screen.Save();
            _questions.Single().CallbackWithConfirmation(true);

            // 2 days and 5 hours become 53, since 2 × 24 + 5 = 53, so the period is kept in hours.
            Assert.Equal(53, screen.Model.SLAPeriod);
        }

        [Fact]
        public void WhenEveryItemFailsTheTrackingCheckNothingIsSavedAndTheUserIsTold()
        {
            var screen = BulkUpdate();
            StandInServer.SetAnswer<InventoryBulkUpdateValidateRequest>(new InventoryBulkUpdateValidateResponse
            {
                FailedPacks = new InventoryBulkUpdateValidateDTO { PackIds = new List<Guid> { _ortho.Id, _eye.Id } }
            });
            screen.IsTrackable = false;

            screen.Save();

            // With both ids failing, a notice takes the place of the confirmation and the save
            // goes no further, so no operator scan is asked for either.
            Assert.Contains("Cannot change from trackable to non-trackable", (string)_notices.Single().Content);
            Assert.Empty(_questions);
            Assert.Null(_operatorAsked);
        }

        private readonly ForeignKeyItem _theatres = new ForeignKeyItem { Id = Guid.NewGuid(), Description = "Theatres" };

        /// <summary>
        /// The scan answer carries the given status and an information text, which a failed scan
        /// shows as its notice. One transfer point is offered.
        /// </summary>
        private IWorkOrderViewModel WorkOrder(ScanStatusEnum scan)
        {
            var screen = Screen<IWorkOrderViewModel>("WorkOrderView");
            StandInServer.SetAnswer<GetPackForWorkOrderRequest>(new IAPScanPackFullResponse
            {
                ScanPackResult = new ScanPackResultDTO { Status = scan, Information = "Item is archived" }
            });
            StandInServer.SetAnswer<GetAllTransferPointRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem> { _theatres } });
            Parts.Navigate("PopupRegion", "WorkOrderView");
            return screen;
        }

        [Fact]
        public void AWorkOrderLoadsTheActiveTransferPointsAndAScanCheckedSuccessfulGoesOnToTheSave()
        {
            var screen = WorkOrder(ScanStatusEnum.Success);
            // The transfer point list is asked for without inactive records.
            Assert.False(Sent<GetAllTransferPointRequest>().IncludeInactiveRecords);
            screen.PackScannableCode = "TRAY01";
            screen.TransferPointId = _theatres.Id;

            screen.ValidateAndSaveCommand.Execute(null);

            var scan = Sent<GetPackForWorkOrderRequest>().ScanRequest;
            Assert.Equal("TRAY01", scan.ScannedCode);
            Assert.False(scan.IsLookupCode);
            Assert.Equal(1, screen.Quantity);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveWorkOrderRequest>());
            Assert.Equal(new[] { PermissionEnum.SaveWorkOrder }, _operatorAsked.PermissionsRequired);
        }

        [Fact]
        public void AFailedWorkOrderScanIsReportedAndABlankCodeIsNotSent()
        {
            var screen = WorkOrder(ScanStatusEnum.Failed);
            // A code made only of spaces is not sent to the server at all.
            screen.PackScannableCode = "  ";
            screen.ValidateAndSaveCommand.Execute(null);
            Assert.DoesNotContain(StandInServer.ReceivedRequests, r => r is GetPackForWorkOrderRequest);

            screen.PackScannableCode = "TRAY99";
            screen.ValidateAndSaveCommand.Execute(null);

            Assert.Equal("Item is archived", _notices.Single().Content);
            // Running the notice's callback clears the scanned code and leaves no validation error
            // on that property.
            _notices.Single().Callback();
            Assert.Equal(string.Empty, screen.PackScannableCode);
            Assert.Null(((IDataErrorInfo)screen)["PackScannableCode"]);
        }
    }
}
