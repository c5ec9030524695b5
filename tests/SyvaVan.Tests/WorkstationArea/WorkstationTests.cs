/*
 * Drives each workstation management screen through its view model: a ScreenKit composes the
 * listed types into MainRegion and PopupRegion, StandInServer answers the requests set before a
 * screen is opened, and ScreenKit.Sent reads back what was sent. The kit also records
 * confirmations, notices and the permissions an operator scan was asked for, and its ConfirmAnswer
 * decides how confirmations are answered. The constructor gives every test empty label and stock
 * location lists. A test that needs other data sets its own answer afterwards, and Dispose hands
 * cleanup to the kit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Workstation.ViewModels;
using SyvaVan.Client.Modules.WorkstationManagement.Interactivity;
using SyvaVan.Client.Modules.WorkstationManagement.Services;
using SyvaVan.Client.Modules.WorkstationManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Bookings;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.WorkstationArea
{
    /// <summary>
    /// The workstation management screens through their view models, composed by MEF with the
    /// real services and the server stand-in. Without a login no operator holds a permission, so
    /// a save that needs one asks for an operator scan that nobody answers; the licence requests
    /// keep the stand-in's empty answer.
    /// </summary>
    public sealed class WorkstationTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the kit and its composition exist
        /// before the constructor's answers are set; xUnit builds a new kit for each test.
        /// </summary>
        private readonly ScreenKit _kit = new ScreenKit(new[]
        {
            typeof(WorkstationManagementViewModel), typeof(WorkstationFilterViewModel), typeof(WorkstationSettingsAddEditViewModel),
            typeof(BookingWorkstationAssignAddEditViewModel), typeof(TransferWorkstationAssignAddEditViewModel), typeof(WorkstationAzureLicenceManagementViewModel),
            typeof(MobileDeviceManagementViewModel), typeof(MobileDeviceEditViewModel), typeof(WorkstationSLAAddEditViewModel),
            typeof(WorkstationLicenseSwapViewModel), typeof(WorkstationManagementDataService), typeof(LookupsDataService),
            typeof(SyncLookupsDataService)
        }, "MainRegion", "PopupRegion");

        /// <summary>
        /// A later SetAnswer for the same request wins, as the local settings test shows by
        /// replacing the main label list with its own three entries.
        /// </summary>
        public WorkstationTests()
        {
            // The label styles and stock locations the settings screen lists: none.
            StandInServer.SetAnswer<GetAllMainLabelsRequest>(new ReportListResponse { Entities = new List<ReportHeaderDTO>() });
            StandInServer.SetAnswer<GetAllSecondaryLabelsRequest>(new ReportListResponse { Entities = new List<ReportHeaderDTO>() });
            StandInServer.SetAnswer<GetStockAreaLocationsRequest>(new StockAreaLocationListResponse { Entities = new List<StockAreaLocationHeaderDTO>() });
        }

        public void Dispose()
        {
            _kit.Dispose();
        }

        /// <summary>
        /// The search answer must be set before opening, because the list searches as it opens and
        /// shows these rows as its Results; that opening search is the first of the ones a test
        /// counts.
        /// </summary>
        private WorkstationManagementViewModel OpenWorkstations(params WorkstationHeaderDTO[] rows)
        {
            StandInServer.SetAnswer<SearchWorkstationRequest>(new WorkstationSearchResponse { Entities = rows.ToList() });
            return (WorkstationManagementViewModel)_kit.Open<IWorkstationManagementViewModel>("PopupRegion", "WorkstationManagementView");
        }

        /// <summary>
        /// Named after this machine so screens that look the workstation up by
        /// Environment.MachineName get it; an SLATimeline of 50 hours shows as 2 days and 2 hours.
        /// </summary>
        private static WorkstationFullDTO ThisWorkstation()
        {
            return new WorkstationFullDTO { Id = Guid.NewGuid(), WorkstationName = Environment.MachineName, IsActive = true, SLATimeline = 50 };
        }

        [Fact]
        public void TheWorkstationListClearsALicenceModuleOrLoginOnceConfirmedAndSearchesAgain()
        {
            // The row has a licence, a current module and a login, so each of the three clearing
            // actions applies to it.
            var row = new WorkstationHeaderDTO { Id = Guid.NewGuid(), WorkstationName = "WS2", IsActive = true, HasLicence = true, CurrentModuleName = "Theatre", IsLoggedIn = true };
            var list = OpenWorkstations(row);
            Assert.Same(row, list.Results.Single());
            list.SelectedResult = row;

            // With the kit's ConfirmAnswer left as it is, each of these confirmations goes ahead
            // and its clearing request is sent.
            list.ResetWorkstationLicenceCommand.Execute(null);
            list.ClearModuleCommand.Execute(null);
            list.ClearLoginCommand.Execute(null);

            Assert.Equal(row.Id, ScreenKit.Sent<ClearWorkstationLicenceRequest>().Single().WorkstationId);
            Assert.Equal(row.Id, ScreenKit.Sent<ClearWorkstationModuleRequest>().Single().WorkstationId);
            Assert.Equal(row.Id, ScreenKit.Sent<ClearWorkstationLoginRequest>().Single().WorkstationId);
            // Four searches: the one sent on opening plus one after each of the three confirmed
            // actions.
            Assert.Equal(4, ScreenKit.Sent<SearchWorkstationRequest>().Length);
            Assert.Equal(new[] { "Reset Workstation Licence", "Clear Current Module", "Logoff Workstation" }, _kit.Confirmations.Select(c => c.Title));

            list.DeactivateCommand.Execute(null);
            Assert.Equal(row.Id, ScreenKit.Sent<RemoveWorkstationRequest>().Single().EntityId);
        }

        [Fact]
        public void TheWorkstationListGuardsEachActionByTheRowAndDeclinedConfirmationsSendNothing()
        {
            // This row is the machine running the test, with no licence and an empty module name.
            var own = new WorkstationHeaderDTO { Id = Guid.NewGuid(), WorkstationName = Environment.MachineName, IsActive = true, CurrentModuleName = "", IsMobileDevice = false };
            var device = new WorkstationHeaderDTO { Id = Guid.NewGuid(), WorkstationName = "PDA", IsActive = false, IsMobileDevice = true, HasLicence = true, CurrentModuleName = "Transport" };
            var list = OpenWorkstations(own, device);

            list.SelectedResult = own;
            // For this machine's own row only assigning a transfer location is allowed; licence
            // reset, module clearing, deactivation, editing and hospital assignment are all
            // refused.
            Assert.False(list.ResetWorkstationLicenceCommand.CanExecute(null));
            Assert.False(list.ClearModuleCommand.CanExecute(null));
            Assert.False(list.DeactivateCommand.CanExecute(null));
            Assert.False(list.EditCommand.CanExecute(null));
            Assert.False(list.AssignHospitalCommand.CanExecute(null));
            Assert.True(list.AssignTransferLocationCommand.CanExecute(null));

            // The mobile device row is inactive, yet activation is refused for it, and it cannot
            // take a transfer location.
            list.SelectedResult = device;
            Assert.False(list.ActivateCommand.CanExecute(null));
            Assert.False(list.AssignTransferLocationCommand.CanExecute(null));
            // From here every confirmation is declined, so neither clearing request may be sent
            // even though the row has a licence and a module.
            _kit.ConfirmAnswer = false;
            list.ResetWorkstationLicenceCommand.Execute(null);
            list.ClearModuleCommand.Execute(null);
            Assert.Empty(ScreenKit.Sent<ClearWorkstationLicenceRequest>());
            Assert.Empty(ScreenKit.Sent<ClearWorkstationModuleRequest>());
        }

        [Fact]
        public void TheWorkstationListSearchesWithItsFilterAndOpensTransferAssignmentAndAzureLicences()
        {
            var row = new WorkstationHeaderDTO { Id = Guid.NewGuid(), WorkstationName = "WS2", IsActive = true };
            var list = OpenWorkstations(row);
            // The filter view gets its own view model from the composition so the test can type
            // into it; the other two views are added bare and only record their navigation.
            var filter = _kit.Parts.AddView("WorkstationFilterView", (WorkstationFilterViewModel)_kit.Parts.Get<IWorkstationFilterViewModel>());
            var assign = _kit.Parts.AddView("TransferWorkstationAssignAddEditView");
            var licences = _kit.Parts.AddView("WorkstationAzureLicenceManagementView");

            // FilterCommand opens the filter, and the filter's SearchCommand sends a search whose
            // EntityFilter carries what was typed, marked as not the default filter.
            list.FilterCommand.Execute(null);
            filter.WorkstationName = "WS";
            filter.ShowLicencedOnly = true;
            filter.SearchCommand.Execute(null);
            // The last search is the filter's, sent after the one made when the list opened.
            var searched = ScreenKit.Sent<SearchWorkstationRequest>().Last().EntityFilter;
            Assert.Equal("WS", searched.WorkstationName);
            Assert.True(searched.ShowLicencedOnly);
            Assert.False(searched.IsDefaultFilter);

            list.SelectedResult = row;
            list.AssignTransferLocationCommand.Execute(null);
            list.AzureLicenceManagementCommand.Execute(null);

            // The transfer assignment is opened with the row's id and name as query parameters.
            Assert.Equal(row.Id.ToString(), assign.NavigatedTo.Single().Parameters["id"]);
            Assert.Equal("WS2", assign.NavigatedTo.Single().Parameters["WorkstationName"]);
            Assert.Single(licences.NavigatedTo);
        }

        [Fact]
        public void LocalSettingsLoadThisWorkstationAndItsLabelsAndTheSaveNeedsAnOperator()
        {
            var workstation = ThisWorkstation();
            StandInServer.SetAnswer<GetWorkstationByNameRequest>(new WorkstationResponse { Entity = workstation });
            StandInServer.SetAnswer<GetAllMainLabelsRequest>(new ReportListResponse
            {
                Entities = new List<ReportHeaderDTO>
                {
                    new ReportHeaderDTO { ReportName = "Z", Description = "Z" },
                    new ReportHeaderDTO { ReportName = "Long", Description = "Long", IsLongDescription = true },
                    new ReportHeaderDTO { ReportName = "A", Description = "A" }
                }
            });

            // Opened without an id, the settings screen looks the workstation up by this machine's
            // name and titles itself as local settings.
            var settings = (WorkstationSettingsAddEditViewModel)_kit.Open<IWorkstationSettingsAddEditViewModel>("PopupRegion", "WorkstationSettingsAddEditView");

            Assert.Equal(Environment.MachineName, ScreenKit.Sent<GetWorkstationByNameRequest>().Single().WorkstationName);
            Assert.Same(workstation, settings.Model);
            Assert.Equal("Local Workstation Settings", settings.Title);
            // The main label list starts with a null entry, leaves out the one with
            // IsLongDescription and orders the rest A before Z; the secondary list, answered empty
            // by the constructor, holds only the null entry.
            Assert.Equal(new string[] { null, "A", "Z" }, settings.MainLabelStyles.Select(l => l.ReportName));
            Assert.Null(settings.SecondaryLabelStyles.Single().ReportName);

            // Saving asks for an operator scan with AddEditWorkstations; nobody answers it, so no
            // save request goes out.
            settings.SaveCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.AddEditWorkstations }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SaveWorkstationRequest>());
        }

        [Fact]
        public void EditingAWorkstationLoadsItByIdAndThePrinterSettingsSaveNeedsOnlyTheViewPermission()
        {
            var workstation = ThisWorkstation();
            StandInServer.SetAnswer<GetWorkstationRequest>(new WorkstationResponse { Entity = workstation });

            // The third argument is null and the fourth is the query: an id and
            // FromFunction=PrinterSetting make this an edit of that workstation.
            var settings = (WorkstationSettingsAddEditViewModel)_kit.Open<IWorkstationSettingsAddEditViewModel>("PopupRegion", "WorkstationSettingsAddEditView", null, "?id=" + workstation.Id + "&FromFunction=PrinterSetting");

            Assert.Equal(workstation.Id, ScreenKit.Sent<GetWorkstationRequest>().Single().EntityId);
            Assert.Equal("Edit Workstation", settings.Title);
            settings.SaveCommand.Execute(null);
            // Coming from the printer settings, the scan asks only for ViewWorkstations instead of
            // AddEditWorkstations.
            Assert.Equal(new[] { PermissionEnum.ViewWorkstations }, _kit.ScannedFor());
        }

        [Fact]
        public void AssigningAnotherHospitalLoadsTheLinkAsksToConfirmTheChangeAndNeedsAnOperator()
        {
            var oldHospital = new ForeignKeyItem(Guid.NewGuid(), "Old", true);
            var newHospital = new ForeignKeyItem(Guid.NewGuid(), "New", true);
            var link = new BookingWorkstationDTO { Id = Guid.NewGuid(), WorkstationName = "WS2", HospitalId = oldHospital.Id, HospitalName = "Old" };
            StandInServer.SetAnswer<GetBookingWorkstationRequest>(new BookingWorkstationResponse { Entity = link });
            StandInServer.SetAnswer<GetAllHosptialBySiteRequest>(new HospitalListResponse { Entities = new List<ForeignKeyItem> { oldHospital, newHospital } });

            // The HospitalId parameter is the hospital currently linked.
            var assign = (BookingWorkstationAssignAddEditViewModel)_kit.Open<IBookingWorkstationAssignAddEditViewModel>("PopupRegion", "BookingWorkstationAssignAddEditView", null,
                "?id=" + link.Id + "&WorkstationName=WS2&HospitalId=" + oldHospital.Id);

            Assert.Equal(link.Id, ScreenKit.Sent<GetBookingWorkstationRequest>().Single().EntityId);
            // With a current hospital the list starts with an entry to remove the link, followed
            // by the hospitals by name, New before Old.
            Assert.Equal(new[] { "*** REMOVE EXISTING LINK ***", "New", "Old" }, assign.HospitalList.Select(h => h.Description));
            // Saving is refused while the chosen hospital is still the current one.
            Assert.False(assign.BookingSaveCommand.CanExecute(null));

            // Choosing another hospital makes the save ask to confirm the change from Old to New,
            // then ask for an operator scan with RecordBooking; the scan is not answered, so
            // nothing is saved.
            assign.HospitalId = newHospital.Id;
            assign.BookingSaveCommand.Execute(null);

            Assert.Contains("from Old", _kit.Confirmations.Single().Content.ToString());
            Assert.Contains("to New", _kit.Confirmations.Single().Content.ToString());
            Assert.Equal(new[] { PermissionEnum.RecordBooking }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SaveBookingWorkstationRequest>());
        }

        [Fact]
        public void AWorkstationWithoutAHospitalIsLinkedWithoutAConfirmation()
        {
            var hospital = new ForeignKeyItem(Guid.NewGuid(), "South", true);
            StandInServer.SetAnswer<GetBookingWorkstationRequest>(new BookingWorkstationResponse { Entity = new BookingWorkstationDTO { Id = Guid.NewGuid(), WorkstationName = "WS2" } });
            StandInServer.SetAnswer<GetAllHosptialBySiteRequest>(new HospitalListResponse { Entities = new List<ForeignKeyItem> { hospital } });

            // An empty HospitalId means there is no current link: the list has no removal entry
            // and the save asks for no confirmation, though it still needs the scan.
            var assign = (BookingWorkstationAssignAddEditViewModel)_kit.Open<IBookingWorkstationAssignAddEditViewModel>("PopupRegion", "BookingWorkstationAssignAddEditView", null, "?id=" + Guid.NewGuid() + "&WorkstationName=WS2&HospitalId=");
            Assert.Equal(new[] { "South" }, assign.HospitalList.Select(h => h.Description));
            assign.HospitalId = hospital.Id;
            assign.BookingSaveCommand.Execute(null);

            Assert.Empty(_kit.Confirmations);
            Assert.Equal(new[] { PermissionEnum.RecordBooking }, _kit.ScannedFor());
        }

        [Fact]
        public void ANewBookingAssignmentOpenedWithoutANameIsForThisWorkstation()
        {
            StandInServer.SetAnswer<GetAllHosptialBySiteRequest>(new HospitalListResponse { Entities = new List<ForeignKeyItem>() });

            // Without an id or a WorkstationName the screen is a new assignment for the machine
            // running the test.
            var assign = (BookingWorkstationAssignAddEditViewModel)_kit.Open<IBookingWorkstationAssignAddEditViewModel>("PopupRegion", "BookingWorkstationAssignAddEditView", null, "?HospitalId=");

            Assert.False(assign.IsEditing);
            Assert.Equal(Environment.MachineName, assign.MachineName);
        }

        [Fact]
        public void TheTransferAssignmentLoadsTheWorkstationAndItsListsAndSavesAValidOneOrLoadsAMultiWorkstationLicence()
        {
            var assignment = new TransferWorkstationDTO { Id = Guid.NewGuid(), WorkstationName = "WS2", TransferPointId = Guid.NewGuid(), DefaultCopies = 100 };
            StandInServer.SetAnswer<GetTransferWorkstationRequest>(new TransferWorkstationResponse { Entity = assignment });
            StandInServer.SetAnswer<GetAllTransferLocationRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.NewGuid(), "Theatres", true) } });
            // The lookup lists are answered empty, so the cost centre list and the other lookups
            // open with nothing in them.
            StandInServer.SetAnswer<GetTransferPointCostCentreLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetTransferPointLevel1LookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetTransferPointLevel2LookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetTransferPointBudgetHolderLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });

            var assign = (TransferWorkstationAssignAddEditViewModel)_kit.Open<ITransferWorkstationAssignAddEditViewModel>("PopupRegion", "TransferWorkstationAssignAddEditView", null, "?id=" + assignment.Id + "&WorkstationName=WS2");

            Assert.Equal(assignment.Id, ScreenKit.Sent<GetTransferWorkstationRequest>().Single().EntityId);
            Assert.Equal("Theatres", assign.TransferPointList.Single().Description);
            Assert.Empty(assign.CostCentreList);

            // More than 99 default copies is refused.
            assign.TransferSaveCommand.Execute(null);
            // DefaultCopies of 100 is over the limit, so nothing is sent.
            Assert.Empty(ScreenKit.Sent<SaveTransferWorkstationRequest>());

            // The screen holds the very object the answer gave it, so changing it here changes
            // what the next save checks; 2 is within range, and that same object is sent.
            assignment.DefaultCopies = 2;
            assign.TransferSaveCommand.Execute(null);
            Assert.Same(assignment, ScreenKit.Sent<SaveTransferWorkstationRequest>().Single().Entity);
            // This save goes through without an operator scan.
            Assert.Empty(_kit.OperatorScans);

            var licenceId = Guid.NewGuid();
            // FromFunction=MultiLicence makes the id a licence id: a transfer licence is requested
            // and the workstation is not loaded again.
            _kit.Parts.Navigate("PopupRegion", "TransferWorkstationAssignAddEditView?id=" + licenceId + "&FromFunction=MultiLicence");
            Assert.Equal(licenceId, ScreenKit.Sent<GetTransferLicenceRequest>().Single().EntityId);
            Assert.Single(ScreenKit.Sent<GetTransferWorkstationRequest>());
        }

        [Fact]
        public void AzureLicencesAreSearchedAndAddingOneSendsTheChosenAmountAndSearchesAgain()
        {
            // The licence list searches once as it opens.
            var licences = (WorkstationAzureLicenceManagementViewModel)_kit.Open<IWorkstationAzureLicenceManagementViewModel>("PopupRegion", "WorkstationAzureLicenceManagementView");
            Assert.Single(ScreenKit.Sent<SearchLicenceRequest>());
            ((InteractionRequest<Confirmation>)licences.AddLicenceInteraction).Raised += (s, e) =>
            {
                // This handler plays the part of the add-licence dialog: it sets 3, confirms and
                // calls back while the command runs, so the checks can follow straight after
                // Execute.
                var confirmation = (Confirmation)e.Context;
                ((AddLicenceViewModel)confirmation.Content).AmountToAdd = 3;
                confirmation.Confirmed = true;
                e.Callback();
            };

            licences.AddLicenceCommand.Execute(null);

            Assert.Equal(3, ScreenKit.Sent<AddLicenceRequest>().Single().AmountToAdd);
            // Two searches: the opening one and one after the licence was added.
            Assert.Equal(2, ScreenKit.Sent<SearchLicenceRequest>().Length);
        }

        [Fact]
        public void ASelectedMultiWorkstationLicenceGetsANewQuantityATransferLocationOrIsRemoved()
        {
            var licences = (WorkstationAzureLicenceManagementViewModel)_kit.Open<IWorkstationAzureLicenceManagementViewModel>("PopupRegion", "WorkstationAzureLicenceManagementView");
            var assign = _kit.Parts.AddView("TransferWorkstationAssignAddEditView");
            var licence = new LicenceHeaderDTO { Id = Guid.NewGuid(), IsActive = true, IsMultiWorkstationLicence = true, MultiWorkstationQuantity = 5 };
            // The lambda reads quantity each time it runs, so changing the variable changes the
            // next dialog answer; 5 matches the licence's current MultiWorkstationQuantity.
            var quantity = 5;
            ((InteractionRequest<Confirmation>)licences.EditQuantityInteraction).Raised += (s, e) =>
            {
                var confirmation = (Confirmation)e.Context;
                ((EditQuantityParams)confirmation.Content).SelectedQuantity = quantity;
                confirmation.Confirmed = true;
                e.Callback();
            };
            // With no licence selected the quantity cannot be edited.
            Assert.False(licences.EditQuantityCommand.CanExecute(null));
            licences.SelectedResult = licence;

            // The same quantity sends nothing; another is sent, and the refusal is shown.
            licences.EditQuantityCommand.Execute(null);
            // Answering the current quantity, 5, sends no edit.
            Assert.Empty(ScreenKit.Sent<EditLicenceRequest>());
            quantity = 8;
            licences.EditQuantityCommand.Execute(null);
            Assert.Equal(8, ScreenKit.Sent<EditLicenceRequest>().Single().Quantity);
            Assert.Equal(licence.Id, ScreenKit.Sent<EditLicenceRequest>().Single().LicenceId);
            // No answer is set for EditLicenceRequest, and the screen shows this as an edit save
            // error notice.
            Assert.Equal("Edit Save Error", _kit.Notices.Single().Title);

            licences.AssignTransferLocationCommand.Execute(null);
            // The transfer assignment is opened in its multi-licence mode for the selected
            // licence.
            Assert.Equal("MultiLicence", assign.NavigatedTo.Single().Parameters["FromFunction"]);

            licences.DeactivateCommand.Execute(null);
            Assert.Equal(licence.Id, ScreenKit.Sent<RemoveLicenceRequest>().Single().EntityId);
            // Two searches in all across the opening, the refused edit and the removal.
            Assert.Equal(2, ScreenKit.Sent<SearchLicenceRequest>().Length);
        }

        [Fact]
        public void MobileDevicesAreSearchedAndTheirActionsNeedAnOperatorsPermission()
        {
            // An active device with authentication pending and a live session.
            var device = new WorkstationDeviceHeaderDTO { Id = Guid.NewGuid(), IsWorkstationActive = true, IsAuthenticationPending = true, HasActiveSession = true };
            StandInServer.SetAnswer<SearchWorkstationDeviceRequest>(new WorkstationDeviceSearchResponse { Entities = new List<WorkstationDeviceHeaderDTO> { device } });
            var devices = (MobileDeviceManagementViewModel)_kit.Open<IMobileDeviceManagementViewModel>("PopupRegion", "MobileDeviceManagementView");
            var filter = _kit.Parts.AddView("MobileDeviceFilterView");

            Assert.Same(device, devices.Results.Single());
            devices.SelectedResult = device;
            // With no operator logged in, editing, authenticating, ending the session and
            // deactivating are all disabled for this row; opening the filter still works.
            Assert.False(devices.EditCommand.CanExecute(null));
            Assert.False(devices.AuthenticateCommand.CanExecute(null));
            Assert.False(devices.EndSessionCommand.CanExecute(null));
            Assert.False(devices.DeactivateCommand.CanExecute(null));
            devices.FilterCommand.Execute(null);
            Assert.Single(filter.NavigatedTo);
        }

        [Fact]
        public void AMobileDeviceIsLoadedByIdItsHospitalAndTransferPointGoTogetherAndTheSaveNeedsAnOperator()
        {
            var device = new WorkstationDeviceFullDTO { Id = Guid.NewGuid(), DefaultLoginId = Guid.NewGuid() };
            StandInServer.SetAnswer<GetWorkstationDeviceRequest>(new WorkstationDeviceResponse { Entity = device });
            StandInServer.SetAnswer<GetAllLoginsForSiteRequest>(new LoginListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetAllHospitalRequest>(new HospitalListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.NewGuid(), "South", true), new ForeignKeyItem(Guid.NewGuid(), "North", true) } });
            StandInServer.SetAnswer<GetAllTransferPointByDefaultSiteRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem>() });

            var edit = (MobileDeviceEditViewModel)_kit.Open<IMobileDeviceEditViewModel>("PopupRegion", "MobileDeviceEditView", null, "?id=" + device.Id);

            Assert.Equal(device.Id, ScreenKit.Sent<GetWorkstationDeviceRequest>().Single().EntityId);
            // Hospitals are listed by name, North before South.
            Assert.Equal(new[] { "North", "South" }, edit.HospitalList.Select(h => h.Description));
            edit.HospitalId = edit.HospitalList[0].Id;
            // With a hospital chosen but no transfer point, saving asks for no operator scan.
            edit.SaveCommand.Execute(null);
            Assert.Empty(_kit.OperatorScans);

            edit.TransferPointId = Guid.NewGuid();
            // Clearing the PorterModule selection empties both the hospital and the transfer point
            // on the device object itself, which the screen shares with the answer.
            edit.ClearSelectionCommand.Execute("PorterModule");
            Assert.Null(device.HospitalId);
            Assert.Null(device.TransferPointId);
            // Now the save asks for a scan with SaveMobileDevice and, with no one answering it,
            // sends nothing.
            edit.SaveCommand.Execute(null);

            Assert.Equal(new[] { PermissionEnum.SaveMobileDevice }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SaveWorkstationDeviceRequest>());
        }

        [Fact]
        public void TheSlaSettingsOfThisWorkstationShowTheTimelineInDaysAndHoursAndTheSaveNeedsAnOperator()
        {
            var workstation = ThisWorkstation();
            StandInServer.SetAnswer<GetWorkstationByNameRequest>(new WorkstationResponse { Entity = workstation });

            var sla = (WorkstationSLAAddEditViewModel)_kit.Open<IWorkstationSLAAddEditViewModel>("PopupRegion", "WorkstationSLAAddEditView");

            Assert.Equal(Environment.MachineName, ScreenKit.Sent<GetWorkstationByNameRequest>().Single().WorkstationName);
            // The timeline in hours is split into days and hours: 50 / 24 gives 2 days, and 50 -
            // 48 leaves 2 hours.
            Assert.Equal(2, sla.SLATimelineDays);
            Assert.Equal(2, sla.SLATimelineHours);
            sla.SLATimelineDays = 1;
            sla.SLATimelineHours = 6;

            sla.SaveCommand.Execute(null);

            // Saving writes the days and hours back into the loaded object as hours, 1 × 24 + 6 =
            // 30, before asking for the EditSLA scan.
            Assert.Equal(30, workstation.SLATimeline);
            Assert.Equal(new[] { PermissionEnum.EditSLA }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SaveWorkstationRequest>());
        }

        [Fact]
        public void TheLicenceSwapSendsTheOldWorkstationAndOperatorAndShowsTheRefusal()
        {
            var swap = (WorkstationLicenseSwapViewModel)_kit.Open<IWorkstationLicenseSwapViewModel>("PopupRegion", "WorkstationLicenseSwapView");
            // The title names the machine running the test.
            Assert.Equal("Swap Workstaton License for " + Environment.MachineName, swap.Title);

            // With no old workstation or operator entered, saving sends nothing.
            swap.SaveCommand.Execute(null);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveWorkstationLicenseSwapRequest>());

            swap.OldWorkstation = "OLDPC";
            swap.AuthOperator = "admin";
            swap.SaveCommand.Execute(null);

            // Both entered values travel in the request's Entity.
            var sent = ScreenKit.Sent<SaveWorkstationLicenseSwapRequest>().Single();
            Assert.Equal("OLDPC", sent.Entity.OldWorkstation);
            Assert.Equal("admin", sent.Entity.AuthOperator);
            // No answer is set for the swap, so the screen shows an error notice and stays open in
            // PopupRegion.
            Assert.Equal("Error", _kit.Notices.Single().Title);
            Assert.Contains(swap, _kit.Parts.ViewsIn("PopupRegion"));
        }
    }
}
