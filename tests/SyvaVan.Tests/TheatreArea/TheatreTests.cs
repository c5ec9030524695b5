/*
 * Drives the theatre module's view models end to end. Each test primes StandInServer with the
 * answer to a request type and then opens a screen through ScreenKit into MainRegion or
 * PopupRegion. It acts through the screen's commands or properties and checks the outcome in one
 * of these ways: the requests read back with ScreenKit.Sent, the notices, confirmations and
 * operator-scan permissions the kit records, or the navigations of views registered with
 * Parts.AddView. The constructor builds the kit from the listed part types and primes the theatre
 * group and workstation theatre lists. Because of this, a test must set each answer before it
 * opens the screen that asks for it. xUnit makes a new instance for every test and calls Dispose
 * after it, so each test gets a fresh kit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.Printing.DataServices;
using SyvaVan.Client.Modules.Printing.Services;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Client.Modules.Theatre.Services;
using SyvaVan.Client.Modules.Theatre.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.TheatreArea
{
    /// <summary>
    /// The theatre module's screens through their view models, composed by MEF with the real
    /// services and the server stand-in (anonymous operator scans, the site's default): the patient
    /// record list, a record's items, its patient id and theatre, sign-off, record management,
    /// post sign-off amendments and bedside clean.
    /// </summary>
    public sealed class TheatreTests : IDisposable
    {
        /// <summary>
        /// These ids are static, so every test in the class shares them. The constructor's answers
        /// and the later assertions compare against them: the workstation's only theatre group and
        /// its one theatre.
        /// </summary>
        private static readonly Guid TheatreGroup = Guid.NewGuid();
        private static readonly Guid Theatre = Guid.NewGuid();
        /// <summary>
        /// A new kit is made for each test, because xUnit constructs the class once per test.
        /// </summary>
        private readonly ScreenKit _kit;

        public TheatreTests()
        {
            // These types are the parts the kit composes. MainRegion and PopupRegion are the two
            // regions the screens open in and that tests inspect.
            _kit = new ScreenKit(new[]
            {
                typeof(TheatreViewModel), typeof(TheatreDataService), typeof(TheatrePatientMainViewModel), typeof(TheatreSelectionAddEditViewModel),
                typeof(PatientIdAddEditViewModel), typeof(PatientManagementViewModel), typeof(TheatrePostSignOffManagementViewModel),
                typeof(PatientViewRecordPostSignOffViewModel), typeof(TheatrePackHistoryViewModel), typeof(TheatreBedsideCleanViewModel),
                typeof(TheatrePatientProductAddEditViewModel), typeof(TheatrePatientStockAddEditViewModel),
                typeof(PackAlertService), typeof(LookupsDataService), typeof(CommonViewModel), typeof(MenuItemViewModel),
                typeof(DirectPrintService), typeof(LocalReportDataService), typeof(EmbeddedPrintService),
                typeof(EmbeddedPrintDisplayService), typeof(BarcodeService)
            }, "MainRegion", "PopupRegion");
            // No per-function settings are given here. A test that needs a function switched on
            // calls Settings again with its own dictionary and passes System() again alongside it.
            _kit.Settings(null, System());
            // The group list has exactly one entry. Opening the area assigns that group to the
            // workstation, which the assignment test checks.
            StandInServer.SetAnswer<GetTheatreGroupListRequest>(new TheatreGroupListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem { Id = TheatreGroup } } });
            // The workstation has a single theatre, "Theatre 1". Its id is the one the record
            // search filters on once non-anonymous operator scans are enabled.
            StandInServer.SetAnswer<GetTheatreForWorkstationListRequest>(new TheatreForWorkstationListResponse { Entities = new List<TheatreHeaderDTO> { new TheatreHeaderDTO { Id = Theatre, Name = "Theatre 1" } } });
        }

        /// <summary>
        /// These are the system settings every Settings call passes: a room timeout of "15"
        /// minutes, and en-GB for both the local culture and the currency code.
        /// </summary>
        private static Dictionary<SystemSettingEnum, string> System()
        {
            return new Dictionary<SystemSettingEnum, string> { { SystemSettingEnum.RoomTimeoutMinutes, "15" }, { SystemSettingEnum.System_LocalCultureInfo, "en-GB" }, { SystemSettingEnum.SystemCurrencyCode, "en-GB" } };
        }

        /// <summary>
        /// Disposing the kit here gives each test a fresh composition.
        /// </summary>
        public void Dispose()
        {
            _kit.Dispose();
        }

        /// <summary>
        /// Opening the area runs a record search, so the search answer is primed first with the
        /// given headers. With no arguments the area opens on an empty list. The result is cast to
        /// the concrete view model so tests can read its members.
        /// </summary>
        private TheatreViewModel OpenRecords(params PatientRecordHeaderDTO[] records)
        {
            StandInServer.SetAnswer<SearchPatientRecordRequest>(new SearchPatientRecordResponse { Entities = records.ToList() });
            return (TheatreViewModel)_kit.Open<ITheatreViewModel>("MainRegion", "TheatreView");
        }

        /// <summary>
        /// The record answer must be set before opening, because the popup loads the record whose
        /// id is in the "?id=" query. For example, a record with id X is opened with "?id=X", and
        /// the test then checks that GetPatientRecordRequest carried X.
        /// </summary>
        private TheatrePatientMainViewModel OpenRecord(PatientRecordFullDTO record)
        {
            StandInServer.SetAnswer<GetPatientRecordRequest>(new PatientRecordResponse { Entity = record });
            return (TheatrePatientMainViewModel)_kit.Open<ITheatrePatientMainViewModel>("PopupRegion", "TheatrePatientMainView", null, "?id=" + record.Id);
        }

        [Fact]
        public void WithoutTheTheatreLicenceTheMenuDoesNotOpenTheTheatreArea()
        {
            // The theatre view is registered so that any navigation to it would be recorded.
            // NavigatedTo staying empty shows that the menu command stopped at the licence check,
            // since no licence is set in the kit.
            var area = _kit.Parts.AddView("TheatreView");

            _kit.Parts.Get<IMenuItemViewModel>().ShowTheatreCommand.Execute(null);

            Assert.Empty(area.NavigatedTo);
            Assert.Equal("Module Not Licensed", _kit.Notices.Single().Title);
        }

        [Fact]
        public void TheAreaAssignsTheWorkstationItsOnlyTheatreGroupAndSearchesTheOpenRecords()
        {
            var record = new PatientRecordHeaderDTO { Id = Guid.NewGuid() };

            var area = OpenRecords(record);

            // The constructor listed exactly one group, so the area saves that group as the
            // workstation's assignment.
            Assert.Equal(TheatreGroup, ScreenKit.Sent<SaveTheatreGroupWorkstsationAssignRequest>().Single().TheatreGroupId);
            // With anonymous scans, the search has no theatre list and leaves out inactive
            // records. Results holds the very header instance the server answered.
            var filter = ScreenKit.Sent<SearchPatientRecordRequest>().Last().EntityFilter;
            Assert.Null(filter.TheatreList);
            Assert.False(filter.IncludeInactive);
            Assert.Same(record, area.Results.Single());
            // Anonymous scans: the operator is looked up in the background, and no one is found.
            Assert.True(ScreenKit.Sent<AttemptTheatreOperatorScanRequest>().Single().BackgroundScan);
        }

        [Fact]
        public void WithOperatorScansTheAreaSearchesTheRecordsOfTheWorkstationsTheatres()
        {
            // This replaces the kit's settings with non-anonymous operator scans switched on.
            // System() is passed again so the system settings stay the same.
            _kit.Settings(new Dictionary<SettingEnum, object> { { SettingEnum.FunctionEnableNonAnonymousOperatorScans, true } }, System());

            OpenRecords();

            // The search is now limited to the workstation's one theatre from the constructor. No
            // background operator scan is attempted.
            Assert.Equal(new[] { Theatre }, ScreenKit.Sent<SearchPatientRecordRequest>().Last().EntityFilter.TheatreList);
            Assert.Empty(ScreenKit.Sent<AttemptTheatreOperatorScanRequest>());
        }

        [Fact]
        public void ANewRecordIsSavedAndOpenedForItsItems()
        {
            var area = OpenRecords();
            var saved = new PatientRecordFullDTO { Id = Guid.NewGuid() };
            // The save answers with a different record that has its own fresh id. The navigation
            // below must carry that saved id, so the record opened is the one the server returned.
            StandInServer.SetAnswer<SavePatientRecordRequest>(new PatientRecordResponse { Entity = saved });
            // The record's main view is registered so its navigation parameters can be read.
            var main = _kit.Parts.AddView("TheatrePatientMainView");

            area.AddCommand.Execute(null);

            // A new record is sent to the server already active.
            Assert.True(ScreenKit.Sent<SavePatientRecordRequest>().Single().Entity.IsActive);
            Assert.Equal(saved.Id.ToString(), main.NavigatedTo.Single().Parameters["id"]);
        }

        [Fact]
        public void NoNewRecordIsMadeOnceTheLimitOfOpenRecordsIsReached()
        {
            // With this setting on and one open record already listed, Add shows a notice and
            // sends no save.
            _kit.Settings(new Dictionary<SettingEnum, object> { { SettingEnum.ModTheaPatientRecordCancelSignUpLimit, true } }, System());
            var area = OpenRecords(new PatientRecordHeaderDTO { Id = Guid.NewGuid() });

            area.AddCommand.Execute(null);

            Assert.Equal("Unable to create new record", _kit.Notices.Single().Title);
            Assert.Empty(ScreenKit.Sent<SavePatientRecordRequest>());
        }

        [Fact]
        public void AScannedPackIsAddedToTheRecordAndItsSaveAwaitsTheOperatorScan()
        {
            var record = new PatientRecordFullDTO { Id = Guid.NewGuid(), UniqueCode = "PR1", Items = new List<PatientItemDTO>() };
            var main = OpenRecord(record);
            Assert.Equal(record.Id, ScreenKit.Sent<GetPatientRecordRequest>().Single().EntityId);
            // The title puts the record's UniqueCode in brackets.
            Assert.Equal("Add/Edit Patient Record (PR1)", main.Title);
            var pack = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "PK1", IsTrackable = true };
            // The server answers the scan with this trackable pack and a status of Ok.
            StandInServer.SetAnswer<GetPackForTheatreRequest>(new TheatreScanPackResponse { ScanPackResult = new ScanPackTheatreDTO { Pack = pack, Status = ScanStatusEnum.Ok } });

            // ProcessScannedCode sends whatever ScannedCode holds at the time it is called, so
            // ScannedCode is set first.
            main.ScannedCode = "PK1";
            main.ProcessScannedCode();

            Assert.Equal("PK1", ScreenKit.Sent<GetPackForTheatreRequest>().Single().ScanRequest.ScannedCode);
            var item = main.Packs.Single();
            Assert.Same(pack, item.Pack);
            // The added item is flagged so that its pack's status is set to used on patient.
            Assert.True(item.UpdateStatusToUsedOnPatient);
            // Saving waits for an operator scan with the AreaManager permission. Until that scan
            // happens, no SavePatientRecordRequest goes out.
            Assert.Equal(new[] { PermissionEnum.AreaManager }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SavePatientRecordRequest>());
        }

        /// <summary>
        /// A product barcode the record's scan does not know opens the product details (as the
        /// record opens them, with the new product): the theatre suppliers load, and the named
        /// product is saved first and then handed back to the record.
        /// </summary>
        [Fact]
        public void ANewProductsDetailsListTheSuppliersAndSaveTheProductBeforeHandingItBack()
        {
            var supplier = new ForeignKeyItem(Guid.NewGuid(), "Implants Ltd", true);
            StandInServer.SetAnswer<GetSuppliersInTheatreRequest>(new SupplierListResponse { Entities = new List<ForeignKeyItem> { supplier } });
            var saved = new TheatreProductDTO { Id = Guid.NewGuid(), IsActive = true };
            StandInServer.SetAnswer<SaveTheatreProductRequest>(new SaveTheatreProductResponse { Entity = saved });
            var handedBack = new List<PatientProductDTO>();
            // Subscribing to the Prism event for PatientProductDTO captures whatever the details
            // screen hands back to the record.
            _kit.Parts.Events.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<PatientProductDTO>>().Subscribe(handedBack.Add);
            // The product carries only a barcode and a type with suppliers enabled. It has no name
            // and no supplier until the test fills them in.
            var product = new PatientProductDTO { Quantity = 1, TheatreProduct = new TheatreProductDTO { BarCode = "0501", TheatreProductType = new TheatreProductTypeHeaderDTO { ProductType = "Implant", IsEnableSupplier = true } } };

            var details = (TheatrePatientProductAddEditViewModel)_kit.Open<ITheatrePatientProductAddEditViewModel>("PopupRegion", "TheatrePatientProductAddEditView", product);
            Assert.Equal(new[] { supplier }, details.SupplierList);
            // Save stays unavailable while the name and supplier are still empty.
            Assert.False(details.SaveTheatreProductCommand.CanExecute(null));
            details.Name = "Hip stem";
            details.SupplierId = supplier.Id;
            details.SaveTheatreProductCommand.Execute(null);

            var sent = ScreenKit.Sent<SaveTheatreProductRequest>().Single().Entity;
            Assert.Equal("Hip stem", sent.Name);
            Assert.Equal(supplier.Id, sent.SupplierId);
            // The product handed back is the instance the save answered with, not the one that was
            // edited. This means the record receives the server's saved product.
            Assert.Same(saved, handedBack.Single().TheatreProduct);
        }

        [Fact]
        public void AStockItemsNoteIsEditedUnderItsStockType()
        {
            var stock = new PatientStockItemDTO { Id = Guid.NewGuid(), StockItemType = "Consumable", StockDescription = "Gauze" };
            var main = OpenRecord(new PatientRecordFullDTO { Id = Guid.NewGuid(), Items = new List<PatientItemDTO>(), StockItems = new List<PatientStockItemDTO> { stock } });
            var note = _kit.Parts.AddView("TheatreItemNoteAddEditView");

            // The record has no items and one stock item, so PatientDetails has exactly one row,
            // for the stock item.
            main.SelectedItem = main.PatientDetails.Single();
            main.ItemNoteCommand.Execute(null);

            // The note view receives the stock item's StockItemType as its Category parameter.
            Assert.Equal("Consumable", note.NavigatedTo.Single().Parameters["Category"]);
        }

        /// <summary>
        /// A stock item scanned where stock adjustments are allowed opens its details (as the
        /// record opens them): a quantity of at least one is saved and handed back to the record.
        /// </summary>
        [Fact]
        public void AStockItemsQuantityIsAdjustedAndHandedBack()
        {
            var handedBack = new List<StockItemHeaderDTO>();
            _kit.Parts.Events.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<StockItemHeaderDTO>>().Subscribe(handedBack.Add);
            var stock = new StockItemHeaderDTO { Id = Guid.NewGuid(), CaseQuantity = 1 };

            var details = (TheatrePatientStockAddEditViewModel)_kit.Open<ITheatrePatientStockAddEditViewModel>("PopupRegion", "TheatrePatientStockAddEditView", stock);
            // A quantity of 0 makes save unavailable.
            details.Quantity = 0;
            Assert.False(details.SaveTheatreStockCommand.CanExecute(null));
            // The header arrives with a CaseQuantity of 1. It is handed back with the quantity
            // entered, 3.
            details.Quantity = 3;
            details.SaveTheatreStockCommand.Execute(null);

            Assert.Equal(3, handedBack.Single().CaseQuantity);
        }

        [Fact]
        public void ATrackablePackAlreadyOnTheRecordFailsItsScan()
        {
            var pack = new PackHeaderDTO { Id = Guid.NewGuid(), IsTrackable = true };
            // The record already holds this trackable pack before the scan.
            var main = OpenRecord(new PatientRecordFullDTO { Id = Guid.NewGuid(), Items = new List<PatientItemDTO> { new PatientItemDTO { Pack = pack } } });
            StandInServer.SetAnswer<GetPackForTheatreRequest>(new TheatreScanPackResponse { ScanPackResult = new ScanPackTheatreDTO { Pack = pack, Status = ScanStatusEnum.Ok } });

            main.ScannedCode = "PK1";
            main.ProcessScannedCode();

            // The scan request lists the ids of the trackable packs already on the record. Even
            // though the server answers Ok, the screen itself turns the scan into a Failure.
            Assert.Equal(pack.Id, ScreenKit.Sent<GetPackForTheatreRequest>().Single().ScanRequest.ExistingTrackablePackIds.Single());
            Assert.Equal(ScanStatusEnum.Failure, main.LastScanResult.Status);
            Assert.Equal("Already exist in this operation.", main.LastScanResult.Information);
            // After the failure, the scanned code stays in the box and no second pack is added. No
            // operator scan is asked for.
            Assert.Equal("PK1", main.ScannedCode);
            Assert.Single(main.Packs);
            Assert.Empty(_kit.OperatorScans);
        }

        [Fact]
        public void ARecordIsSignedOffOnlyOnceItHasAPatientAndItems()
        {
            // The empty header has no PatientRef and no items. The ready header has a PatientRef
            // and a CountItems of 1.
            var empty = new PatientRecordHeaderDTO { Id = Guid.NewGuid() };
            var ready = new PatientRecordHeaderDTO { Id = Guid.NewGuid(), PatientRef = "NHS1", CountItems = 1 };
            var area = OpenRecords(empty, ready);
            area.SelectedResult = empty;

            area.SignOffCommand.Execute(null);
            // The empty record is refused with a notice before any confirmation is shown.
            Assert.Equal("Patient Reference and Record Items Missing", _kit.Notices.Single().Title);
            Assert.Empty(_kit.Confirmations);

            // The full record is fetched from the server first and then sent back with
            // SignOffRecord set. This answer gives the fetch a record whose id is the ready one.
            StandInServer.SetAnswer<GetPatientRecordRequest>(new PatientRecordResponse { Entity = new PatientRecordFullDTO { Id = ready.Id } });
            area.SelectedResult = ready;
            area.SignOffCommand.Execute(null);

            Assert.Equal("Sign Off", _kit.Confirmations.Single().Title);
            Assert.Equal(ready.Id, ScreenKit.Sent<GetPatientRecordRequest>().Single().EntityId);
            var signedOff = ScreenKit.Sent<SignOffPatientRecordRequest>().Single().Entity;
            Assert.Equal(ready.Id, signedOff.Id);
            Assert.True(signedOff.SignOffRecord);
        }

        [Fact]
        public void SignOffAllSignsOffOnlyTheRecordsReadyForIt()
        {
            // Both records have a patient reference. The ready one has CountProducts of 1 rather
            // than items, which also counts as ready. The other has nothing on it.
            var empty = new PatientRecordHeaderDTO { Id = Guid.NewGuid(), PatientRef = "NHS0" };
            var ready = new PatientRecordHeaderDTO { Id = Guid.NewGuid(), PatientRef = "NHS1", CountProducts = 1 };
            var area = OpenRecords(empty, ready);
            StandInServer.SetAnswer<GetPatientRecordRequest>(new PatientRecordResponse { Entity = new PatientRecordFullDTO { Id = ready.Id } });

            area.SignOffAllCommand.Execute(null);

            // Only the ready record is fetched and signed off. The empty one is skipped without a
            // request.
            Assert.Equal(ready.Id, ScreenKit.Sent<GetPatientRecordRequest>().Single().EntityId);
            Assert.Equal(ready.Id, ScreenKit.Sent<SignOffPatientRecordRequest>().Single().Entity.Id);
            // The closing notice counts the signed-off records, in the singular for 1.
            Assert.Equal("1 record has been signed off", _kit.Notices.Single().Content);
        }

        [Fact]
        public void ARecordIsCancelledWithTheReasonGiven()
        {
            var record = new PatientRecordHeaderDTO { Id = Guid.NewGuid() };
            var area = OpenRecords(record);
            area.SelectedResult = record;
            // This subscriber answers the reason prompt. It fills QuickText on the QuickTextDTO it
            // is given and calls back with true.
            _kit.Parts.Events.GetEvent<ShowQuickTextEvent>().Subscribe(e =>
            {
                var reason = (QuickTextDTO)e.Content;
                reason.QuickText = "Wrong patient";
                e.Callback(true, reason);
            });

            area.RemoveCommand.Execute(null);

            // The remove request carries the record's id and the reason that was typed.
            var removed = ScreenKit.Sent<RemovePatientRecordRequest>().Single();
            Assert.Equal(record.Id, removed.EntityId);
            Assert.Equal("Wrong patient", removed.DeactivationReason);
        }

        [Fact]
        public void TheAreasShortcutsAskForTheOperatorScanOfTheirPermission()
        {
            var area = OpenRecords();
            var theatreScans = new List<OperatorRequirements>();
            // Session start goes through the theatre-specific operator scan event, which the test
            // captures here.
            _kit.Parts.Events.GetEvent<TheatreOperatorScanRequiredEvent>().Subscribe(theatreScans.Add);

            area.SessionStartCommand.Execute(null);
            // The other three shortcuts appear in ScannedFor, in the order they were run, while
            // session start does not appear there.
            Assert.Equal(PermissionEnum.PatientRecordSessionStart, theatreScans.Single().PermissionsRequired.Single());
            area.AssignWorkstationCommand.Execute(null);
            area.InventoryViewCommand.Execute(null);
            area.StockViewCommand.Execute(null);

            Assert.Equal(new[]
            {
                PermissionEnum.WorkstationCostCenter, PermissionEnum.InventoryStockTake, PermissionEnum.StockGrid
            }, _kit.ScannedFor());
            // No popup opens, because every shortcut waits on its operator scan.
            Assert.Empty(_kit.Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void ATheatreMustBeChosenBeforeTheRecordsTheatreIsSaved()
        {
            var recordId = Guid.NewGuid();
            var theatres = new List<ForeignKeyItem> { new ForeignKeyItem { Id = Theatre, Description = "Theatre 1" } };

            // The theatre list is passed as the navigation context, and the record id is passed in
            // the query.
            var selection = (TheatreSelectionAddEditViewModel)_kit.Open<ITheatreSelectionAddEditViewModel>("PopupRegion", "TheatreSelectionAddEditView", theatres, "?id=" + recordId);

            Assert.Equal(recordId, selection.Model.Id);
            // The model is made for an existing record, so it does not ask to create a new one.
            Assert.False(selection.Model.CreatePatientRecord);
            // CanSave stays false until a TheatreId is chosen.
            Assert.False(selection.CanSave());
            selection.Model.TheatreId = Theatre;
            Assert.True(selection.CanSave());
            selection.Save();
            // Saving waits for an AddTheatreRecords operator scan, so no SavePatientTheatreRequest
            // is sent yet.
            Assert.Equal(new[] { PermissionEnum.AddTheatreRecords }, _kit.ScannedFor());
            Assert.Empty(ScreenKit.Sent<SavePatientTheatreRequest>());
        }

        [Fact]
        public void APatientIdIsCheckedWithTheServerOnlyInTheSitesFormatAndItsMatchWarned()
        {
            // The site's patient id format is set to BasicNumeric.
            _kit.Settings(new Dictionary<SettingEnum, object> { { SettingEnum.PatientIdFormat, PatientIdFormatEnum.BasicNumeric.ToString() } }, System());
            // The server reports a match of type Operator for the id.
            StandInServer.SetAnswer<ValidatePatientIdRequest>(new ValidatePatientIdResponse { Entity = new ValidatePatientIdDTO { MatchType = PatientIdMatchTypeEnum.Operator } });
            StandInServer.SetAnswer<GetWarningsRequest>(new GetWarningResponse { Entity = new WarningDTO() });
            // The warning view is registered so its navigation and parameters can be read.
            var warning = _kit.Parts.AddView("WarningView");
            var patientId = (PatientIdAddEditViewModel)_kit.Open<IPatientIdAddEditViewModel>("PopupRegion", "PatientIdAddEditView", null, "?id=" + Guid.NewGuid() + "&IsEditing=Add");
            Assert.Equal("Enter Patient ID", patientId.Title);

            // "12A45" contains a letter, so it fails the site's format on the client. The server
            // is never asked to validate it.
            patientId.Model.PatientIdField = "12A45";
            patientId.Save();
            Assert.False(patientId.IsValid);
            Assert.Empty(ScreenKit.Sent<ValidatePatientIdRequest>());

            // An all-digit id passes the format check and is sent to the server to validate.
            patientId.Model.PatientIdField = "12345";
            patientId.Save();
            Assert.Equal("12345", ScreenKit.Sent<ValidatePatientIdRequest>().Single().PatientId);
            // With the server reporting a match, the warning view opens with IsPatientWarning set
            // to "true".
            Assert.Equal("true", warning.NavigatedTo.Single().Parameters["IsPatientWarning"]);
        }

        [Fact]
        public void APatientIdTheServerMatchesToNothingIsSavedWithoutAWarning()
        {
            _kit.Settings(new Dictionary<SettingEnum, object> { { SettingEnum.PatientIdFormat, PatientIdFormatEnum.BasicNumeric.ToString() } }, System());
            // The default ValidatePatientIdDTO sets no match type.
            StandInServer.SetAnswer<ValidatePatientIdRequest>(new ValidatePatientIdResponse { Entity = new ValidatePatientIdDTO() });
            StandInServer.SetAnswer<GetWarningsRequest>(new GetWarningResponse { Entity = new WarningDTO() });
            var warning = _kit.Parts.AddView("WarningView");
            var patientId = (PatientIdAddEditViewModel)_kit.Open<IPatientIdAddEditViewModel>("PopupRegion", "PatientIdAddEditView", null, "?id=" + Guid.NewGuid() + "&IsEditing=Add");

            patientId.Model.PatientIdField = "12345";
            patientId.Save();

            // Without a match, no warning opens, and the save waits for a TheatreScan operator
            // scan.
            Assert.Empty(warning.NavigatedTo);
            Assert.Equal(new[] { PermissionEnum.TheatreScan }, _kit.ScannedFor());
        }

        [Fact]
        public void OpenRecordsAreManagedFromTheirOwnList()
        {
            var record = new PatientRecordHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchPatientRecordRequest>(new SearchPatientRecordResponse { Entities = new List<PatientRecordHeaderDTO> { record } });
            StandInServer.SetAnswer<GetTheatreListRequest>(new TheatreListResponse { Entities = new List<ForeignKeyItem>() });

            var records = (PatientManagementViewModel)_kit.Open<IPatientManagementViewModel>("PopupRegion", "PatientManagementView");

            // Opening this list runs a single record search.
            Assert.Single(ScreenKit.Sent<SearchPatientRecordRequest>());
            Assert.Same(record, records.Results.Single());
            records.SelectedResult = record;
            // Even with a record selected, sign off and remove are not available from this list.
            Assert.False(records.SignOffCommand.CanExecute(null));
            Assert.False(records.RemoveCommand.CanExecute(null));
        }

        [Fact]
        public void ASignedOffRecordIsFoundOpenedAndItsItemsHistoryShown()
        {
            var header = new PatientRecordHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchPatientRecordRequest>(new SearchPatientRecordResponse { Entities = new List<PatientRecordHeaderDTO> { header } });
            var signedOff = (TheatrePostSignOffManagementViewModel)_kit.Open<ITheatrePostSignOffManagementViewModel>("PopupRegion", "TheatrePostSignOffManagementView");
            Assert.Same(header, signedOff.Results.Single());

            var item = new PatientItemDTO { Id = Guid.NewGuid(), Pack = new PackHeaderDTO { Id = Guid.NewGuid() } };
            StandInServer.SetAnswer<GetPatientRecordRequest>(new PatientRecordResponse { Entity = new PatientRecordFullDTO { Id = header.Id, UniqueCode = "PR9", Items = new List<PatientItemDTO> { item } } });
            // The post sign-off view is registered with the kit's composed view model as its
            // context, so that view model can be read after the navigation.
            var view = _kit.Parts.AddView("PatientViewRecordPostSignOffView", _kit.Parts.Get<IPatientViewRecordPostSignOffViewModel>());
            signedOff.SelectedResult = header;
            // Viewing the selected header loads its full record by id. The title then shows the
            // record's UniqueCode.
            signedOff.ViewRecordCommand.Execute(null);

            var record = (PatientViewRecordPostSignOffViewModel)view;
            Assert.Equal(header.Id, ScreenKit.Sent<GetPatientRecordRequest>().Single().EntityId);
            Assert.Equal("Record Details (PR9)", record.Title);
        }

        [Fact]
        public void AnItemRemovedFromASignedOffRecordIsSavedWithItsReason()
        {
            var item = new PatientItemDTO { Id = Guid.NewGuid(), IsActive = true, Pack = new PackHeaderDTO { Id = Guid.NewGuid() }, PatientItemHistory = new List<PatientItemHistoryDTO>() };
            var recordId = Guid.NewGuid();
            StandInServer.SetAnswer<GetPatientRecordRequest>(new PatientRecordResponse { Entity = new PatientRecordFullDTO { Id = recordId, Items = new List<PatientItemDTO> { item } } });
            var record = (PatientViewRecordPostSignOffViewModel)_kit.Open<IPatientViewRecordPostSignOffViewModel>("PopupRegion", "PatientViewRecordPostSignOffView", null, "?id=" + recordId);
            _kit.Parts.Events.GetEvent<ShowQuickTextEvent>().Subscribe(e =>
            {
                var reason = (QuickTextDTO)e.Content;
                reason.QuickText = "Not used";
                e.Callback(true, reason);
            });
            // Save is unavailable until something on the record changes.
            Assert.False(record.SaveFormCommand.CanExecute(null));

            // Removing the selected item asks for a reason through ShowQuickTextEvent. The item is
            // then deactivated and given a "Removed" history entry that carries the reason.
            record.SelectedItem = record.PatientDetails.Single();
            record.RemoveItemCommand.Execute(null);
            record.SaveFormCommand.Execute(null);

            // The record's item list is sent as it stands (and refilled once the save answers).
            Assert.True(ScreenKit.Sent<SavePatientRecordRequest>().Single().Entity.PostSignOffSave);
            Assert.False(item.IsActive);
            Assert.Equal("Not used", item.PatientItemHistory.Single(h => h.Action == "Removed").Comment);
        }

        [Fact]
        public void AnItemWithNoHistoryYetIsRemovedFromASignedOffRecordWithItsReason()
        {
            // This item has no PatientItemHistory list. After the removal, the "Removed" entry is
            // found in a history list all the same.
            var item = new PatientItemDTO { Id = Guid.NewGuid(), IsActive = true, Pack = new PackHeaderDTO { Id = Guid.NewGuid() } };
            var recordId = Guid.NewGuid();
            StandInServer.SetAnswer<GetPatientRecordRequest>(new PatientRecordResponse { Entity = new PatientRecordFullDTO { Id = recordId, Items = new List<PatientItemDTO> { item } } });
            var record = (PatientViewRecordPostSignOffViewModel)_kit.Open<IPatientViewRecordPostSignOffViewModel>("PopupRegion", "PatientViewRecordPostSignOffView", null, "?id=" + recordId);
            _kit.Parts.Events.GetEvent<ShowQuickTextEvent>().Subscribe(e =>
            {
                var reason = (QuickTextDTO)e.Content;
                reason.QuickText = "Not used";
                e.Callback(true, reason);
            });

            record.SelectedItem = record.PatientDetails.Single();
            record.RemoveItemCommand.Execute(null);

            // The removal alone is enough to make save available.
            Assert.True(record.SaveFormCommand.CanExecute(null));
            Assert.Equal("Not used", item.PatientItemHistory.Single(h => h.Action == "Removed").Comment);
        }

        [Fact]
        public void ThePackHistoryIsSearchedForThePack()
        {
            var packId = Guid.NewGuid();

            // The query carries the pack id, a LotNumber and a Date. The test checks only the id
            // and the lot number.
            _kit.Open<ITheatrePackHistoryViewModel>("PopupRegion", "TheatrePackHistoryView", null, "?id=" + packId + "&LotNumber=3&Date=2026-01-02");

            var filter = ScreenKit.Sent<GetTheatrePackHistoryRequest>().Single().EntityFilter;
            Assert.Equal(packId, filter.PackId);
            // The text "3" from the query becomes a LotNumber of 3 in the filter.
            Assert.Equal(3, filter.LotNumber);
        }

        [Fact]
        public void TheAreaOpensTheBedsideClean()
        {
            // The bedside clean screen sets WPF brush converters up as it is made, so it cannot be
            // made under Mono: the job is followed up to its opening.
            var area = OpenRecords();
            // The bedside clean view is registered so the test can see the area navigate to it
            // exactly once.
            var clean = _kit.Parts.AddView("TheatreBedsideCleanView");

            area.BedsideCleanCommand.Execute(null);

            Assert.Single(clean.NavigatedTo);
        }
    }
}
