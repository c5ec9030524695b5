/*
 * Opens each single-item inventory screen the way its opener does. Either the item's id and
 * options go in the navigation query, or an alert object goes in the popup region's context.
 * Before navigating, each test answers the requests the screen makes while loading, then checks
 * the request it sent, the model it took and the lists it filled. Saves end at the operator scan
 * because no one is signed in. The last tests call the item type service and the lookup validator
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.InventoryScreens
{
    /// <summary>
    /// The screens that open one item: edit, duplicate, repair and service send and return, cost
    /// adjustments. Nobody is signed in, so each save stops at the operator scan it needs.
    /// </summary>
    public sealed class ItemRecordTests : InventoryParts
    {
        /// <summary>
        /// Static, so every test in the class queries the same id.
        /// </summary>
        private static readonly Guid PackId = Guid.NewGuid();
        /// <summary>
        /// Keeps the latest operator-scan request published; it stays null if none is raised.
        /// </summary>
        private OperatorRequirements _operatorAsked;

        /// <summary>
        /// The CSV import screen is resolved by assembly-qualified name and composed along with the
        /// other screens.
        /// </summary>
        public ItemRecordTests()
            : base(typeof(AddEditInventoryViewModel), typeof(DuplicateInventoryViewModel), typeof(RepairSendViewModel),
                   typeof(ServiceSendViewModel), typeof(RepairServiceReturnViewModel), typeof(CostAdjustmentManagementViewModel), typeof(AlertViewNextCylesViewModel), typeof(AddEditAlertViewModel),
                   Type.GetType("SyvaVan.Client.Modules.InventoryManagement.ViewModels.ImportCSVPackViewModel, SyvaVan.Client.Modules.InventoryManagement"))
        {
            Parts.Events.GetEvent<OperatorScanRequiredEvent>().Subscribe(r => _operatorAsked = r);
        }

        /// <summary>
        /// Appends the item's id to a view name as the id query value.
        /// </summary>
        private static string WithId(string view)
        {
            return view + "?id=" + PackId;
        }

        [Fact]
        public void EditingAnItemFromALoanKitOrderLoadsItWithItsPickListsAndHidesItsProperties()
        {
            var screen = Screen<IAddEditInventoryViewModel>("AddEditInventoryView");
            var speciality = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Ortho", IsActive = true };
            var trays = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Trays", IsDefault = true };
            var instruments = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Instruments" };
            var pack = new PackFullDTO { PackId = PackId, Description = "Ortho Tray", SpecialityId = speciality.Id, PackItemTypeId = instruments.Id };
            StandInServer.SetAnswer<GetPackRequest>(new PackResponse { Entity = pack });
            // Every lookup list is answered empty first. The two specific answers follow so that
            // they replace the empty ones for specialities and item types.
            AnswerEmptyLookupLists();
            StandInServer.SetAnswer<GetPackSpecialityLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { speciality } });
            StandInServer.SetAnswer<GetPackItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { trays, instruments } });
            // Empty lists for the other lookups the edit screen requests while it loads.
            StandInServer.SetAnswer<GetAllTransferPointByDefaultSiteWithPrefixCodeRequest>(new TransferPointWithCodeListResponse { Entities = new List<ForeignKeyItemWithCode>() });
            StandInServer.SetAnswer<GetAllSupplierRequest>(new SupplierListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetAllProcessingSiteLocationWithCodeRequest>(new SiteLocationWithCodeListResponse { Entities = new List<ForeignKeyItemWithCode>() });
            StandInServer.SetAnswer<GetAllTheatreItemGroupsByDefaultSiteRequest>(new TheatreItemGroupListResponse { Entities = new List<ForeignKeyItem>() });

            // The loan kit order's Edit Pack (which needs a permission nobody here holds) opens it so.
            Parts.Navigate("PopupRegion", WithId("AddEditInventoryView") + "&FromFunction=EditLoanKit");

            Assert.Equal(PackId, Sent<GetPackRequest>().EntityId);
            var editor = (AddEditInventoryViewModel)screen;
            Assert.Same(pack, editor.Model);
            Assert.Equal("Edit Tray Set", editor.Title);
            Assert.Equal(new[] { speciality }, editor.PackSpecialities);
            Assert.NotNull(editor.PackSterileMethods);
            Assert.Equal(new[] { trays, instruments }, editor.PackItemTypes);
            // The item's own type is chosen even though Trays is the default entry in the list.
            Assert.Equal(instruments.Id, editor.PackItemTypeId);
            // The model's item type name is filled in from the chosen entry's description.
            Assert.Equal("Instruments", pack.PackItemType);
            // Opening from EditLoanKit hides the item's properties.
            Assert.False(editor.IsPropertiesVisible);
        }

        [Fact]
        public void DuplicatingLoadsTheItemsDuplicateOptionsNumberedAfterTheLastSuffix()
        {
            var screen = (DuplicateInventoryViewModel)Screen<IDuplicateInventoryViewModel>("DuplicateInventoryView");
            var options = new PackDuplicateOptionsDTO { Description = "Ortho Tray" };
            StandInServer.SetAnswer<GetPackForDuplicateRequest>(new PackForDuplicateResponse { Entity = options });

            // AdditionalInfo carries the last suffix used, 3 here, so numbering starts at 4.
            Parts.Navigate("PopupRegion", WithId("DuplicateInventoryView") + "&AdditionalInfo=3");

            Assert.Equal(PackId, Sent<GetPackForDuplicateRequest>().EntityId);
            Assert.Same(options, screen.Model);
            Assert.Equal(4, screen.SuffixStartNumber);
        }

        [Fact]
        public void SendingForRepairLoadsTheItemAsARepairOffersTheLocationsWithTheFirstChosenAndTheSaveWaitsForAnOperator()
        {
            var screen = (RepairSendViewModel)Screen<IRepairSendViewModel>("RepairSendView");
            StandInServer.SetAnswer<GetPackForRepairServiceSendRequest>(new RepairServiceSendResponse { Entity = new PackSendToRepairServiceDTO { Description = "Ortho Tray" } });
            var acme = Locations();

            // IsEditing=false opens the screen for a new send, and the model's type is set to
            // repair and send back.
            Parts.Navigate("PopupRegion", WithId("RepairSendView") + "&IsEditing=false");

            Assert.Equal(PackId, Sent<GetPackForRepairServiceSendRequest>().EntityId);
            Assert.Equal(RepairServiceTypeEnum.RepairAndSendBack, screen.Model.Type);
            // The server offers Zeta before Acme. The list is sorted by description, and its first
            // entry, Acme, is preselected.
            Assert.Equal(new[] { "Acme", "Zeta" }, screen.RepairServiceLocationList.Select(l => l.Description));
            Assert.Equal(acme.Id, screen.RepairServiceLocationId);

            screen.Model.Reason = "Hinge loose";
            screen.Model.RepairServiceLocationId = Guid.NewGuid();
            // With a reason and a location set, the save asks for an operator scan with the
            // repair-status permission instead of sending the request.
            screen.Save();

            Assert.Empty(StandInServer.ReceivedRequests.OfType<RepairServiceSendRequest>());
            Assert.Equal(new[] { PermissionEnum.UpdatePackStatusToRepair }, _operatorAsked.PermissionsRequired);
        }

        [Fact]
        public void TheRepairSendsSaveButtonComesOnOnceAReasonIsTyped()
        {
            var screen = (RepairSendViewModel)Screen<IRepairSendViewModel>("RepairSendView");
            StandInServer.SetAnswer<GetPackForRepairServiceSendRequest>(new RepairServiceSendResponse { Entity = new PackSendToRepairServiceDTO() });
            Locations();
            Parts.Navigate("PopupRegion", WithId("RepairSendView"));
            // A bound button asks CanExecute again when the command says it may have changed.
            var enabled = screen.SaveCommand.CanExecute();
            // enabled only turns true if the command raises CanExecuteChanged after Reason is set
            // and then answers true.
            screen.SaveCommand.CanExecuteChanged += (s, e) => enabled = screen.SaveCommand.CanExecute();
            Assert.False(enabled);

            // Reason is set on the screen, not on its model.
            screen.Reason = "Hinge loose";

            Assert.True(enabled);
        }

        [Fact]
        public void SendingForServiceLoadsTheItemAsAServiceSendAndOffersTheLocationsWithTheFirstChosen()
        {
            var screen = (ServiceSendViewModel)Screen<IServiceSendViewModel>("ServiceSendView");
            StandInServer.SetAnswer<GetPackForRepairServiceSendRequest>(new RepairServiceSendResponse { Entity = new PackSendToRepairServiceDTO() });
            var acme = Locations();

            Parts.Navigate("PopupRegion", WithId("ServiceSendView"));

            Assert.Equal(PackId, Sent<GetPackForRepairServiceSendRequest>().EntityId);
            // The service send screen sets the type to Send instead; its locations behave as they
            // do on the repair screen.
            Assert.Equal(RepairServiceTypeEnum.Send, screen.Model.Type);
            Assert.Equal(new[] { "Acme", "Zeta" }, screen.RepairServiceLocationList.Select(l => l.Description));
            Assert.Equal(acme.Id, screen.RepairServiceLocationId);
        }

        /// <summary>
        /// The server offers two repair locations, out of order; the one sorted first is returned.
        /// </summary>
        private static ForeignKeyItem Locations()
        {
            var acme = new ForeignKeyItem { Id = Guid.NewGuid(), Description = "Acme" };
            // Zeta comes first in the answer so that the sorting can be seen.
            StandInServer.SetAnswer<GetAllRepairServiceLocationRequest>(new RepairServiceLocationListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem { Id = Guid.NewGuid(), Description = "Zeta" }, acme } });
            return acme;
        }

        [Fact]
        public void ReturningFromRepairLoadsTheItemsReturnAndOnlyOpensForAnItem()
        {
            var screen = (RepairServiceReturnViewModel)Screen<IRepairServiceReturnViewModel>("RepairServiceReturnView");
            var back = new PackReturnFromRepairServiceDTO();
            StandInServer.SetAnswer<GetPackForRepairServiceReturnRequest>(new RepairServiceReturnResponse { Entity = back });

            Parts.Navigate("PopupRegion", WithId("RepairServiceReturnView"));

            Assert.Equal(PackId, Sent<GetPackForRepairServiceReturnRequest>().EntityId);
            Assert.Same(back, screen.Model);
            // Without an id the navigation fails; ThrowsAny accepts whatever exception that
            // failure causes.
            Assert.ThrowsAny<Exception>(() => Parts.Navigate("MainRegion", "RepairServiceReturnView"));
        }

        [Fact]
        public void CostAdjustmentsAreSearchedAndAddingNeedsThePermission()
        {
            var screen = (CostAdjustmentManagementViewModel)Screen<ICostAdjustmentManagementViewModel>("CostAdjustmentManagementView");
            var adjustment = new CostAdjustmentHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchCostAdjustmentRequest>(new CostAdjustmentSearchResponse { Entities = new[] { adjustment }, TotalNumberOfRecords = 1 });

            Parts.Navigate("PopupRegion", "CostAdjustmentManagementView");
            // The search is run explicitly after the navigation.
            screen.SearchCommand.Execute(null);

            // Last picks the most recent search request, which carries the screen's own Filter
            // object.
            Assert.Same(screen.Filter, StandInServer.ReceivedRequests.OfType<SearchCostAdjustmentRequest>().Last().EntityFilter);
            Assert.Equal(new[] { adjustment }, screen.Results);
            // Adding stays disabled because no one holding that permission is signed in.
            Assert.False(screen.AddCommand.CanExecute(null));
        }

        [Fact]
        public void TheCsvImportListsThisSitesTransferPointsAndHasNothingToSaveBeforeAFileIsLoaded()
        {
            var screen = Screen<IImportCSVPackViewModel>("ImportCSVPackView");
            // Both points are active, and the answer lists Theatres before CSSD.
            var theatres = new ForeignKeyItem(Guid.NewGuid(), "Theatres", true);
            var cssd = new ForeignKeyItem(Guid.NewGuid(), "CSSD", true);
            StandInServer.SetAnswer<GetAllTransferPointByDefaultSiteRequest>(new TransferPointListResponse { Entities = new[] { theatres, cssd } });

            Parts.Navigate("PopupRegion", "ImportCSVPackView");
            screen.IsVersionOne = true;
            screen.ImportTransferPointId = cssd.Id;

            Assert.False(Sent<GetAllTransferPointByDefaultSiteRequest>().IncludeInactiveRecords);
            // The screen sorts them by description, so CSSD comes first.
            Assert.Equal(new[] { cssd, theatres }, screen.TransferPoints);
            // Choosing version one changes the note shown to the user.
            Assert.StartsWith("Version 1", screen.VersionNote);
            // With no file loaded, neither CanSave nor the save command allows a save.
            Assert.False(screen.CanSave());
            Assert.False(screen.SaveCommand.CanExecute(null));
        }

        [Fact]
        public void AnAlertFlaggedOnceAtACyclePassedShowsNoNextCycle()
        {
            var screen = (AlertViewNextCylesViewModel)Screen<IAlertViewNextCylesViewModel>("AlertViewNextCylesView");
            // The alert was flagged once at cycle 10, while the item is at lot 25 with the IAP
            // message on, so the flagged cycle has already passed.
            Parts.Regions.Regions["PopupRegion"].Context = new PackAlertDTO { FlagFirstCycle = 10, PackCurrentLotNumber = 25, IsMsgDisplayedInPacking = true, IAPLotNumber = 25 };

            Parts.Navigate("PopupRegion", "AlertViewNextCylesView");

            var alert = screen.Alerts.Single();
            Assert.Equal("IAP", alert.Function);
            // A one-off flag whose cycle has passed gives 0 for the next cycle, listed under the
            // IAP function.
            Assert.Equal(0, alert.FlagCycle);
        }

        [Fact]
        public void AnAlertOpenedForEditingKeepsItsStorageCabinetStagesAndLots()
        {
            var screen = (AddEditAlertViewModel)Screen<IAddEditAlertViewModel>("AddEditAlertView");
            // Both storage cabinet messages are on, with lot 3 for load and lot 4 for unload.
            Parts.Regions.Regions["PopupRegion"].Context = new PackAlertDTO { FlagFirstCycle = 10, IsMsgDisplayedInStorageCabinetLoad = true, IsMsgDisplayedInStorageCabinetUnload = true, StorageCabinetLoadLotNumber = 3, StorageCabinetUnLoadLotNumber = 4 };

            Parts.Navigate("PopupRegion", "AddEditAlertView");

            Assert.True(screen.IsMsgDisplayedInStorageCabinetLoad && screen.IsMsgDisplayedInStorageCabinetUnload);
            Assert.Equal(new[] { 3, 4 }, new[] { screen.Model.StorageCabinetLoadLotNumber, screen.Model.StorageCabinetUnLoadLotNumber });
        }

        [Fact]
        public void ALimitedUseDefaultTypeTakesTheDefaultEntryOfTheLimitedUseList()
        {
            var drapes = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Drapes", IsDefault = true };
            // The item type list's default entry is named LimitedUse, which sends the defaults to
            // the limited-use list.
            StandInServer.SetAnswer<GetPackItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { new LookupHeaderDTO { Id = Guid.NewGuid(), Name = LookupNameEnum.LimitedUse, IsDefault = true } } });
            StandInServer.SetAnswer<GetLimitedUsePackItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { new LookupHeaderDTO { Id = Guid.NewGuid() }, drapes } });
            var filter = new PackFilterDTO();

            Parts.Get<SyvaVan.Client.Modules.InventoryManagement.Services.IPackItemTypeService>().SetPackItemDefaults(filter);

            // Drapes is the default entry of that list and is taken even though it is not first.
            Assert.Equal(drapes.Id, filter.LimitedUsePackItemTypeId);
        }

        [Fact]
        public void TheItemValidatorsCountALookupActiveOnlyWhenTheServerKnowsItAsActive()
        {
            var lookups = Parts.Get<ILookupValidator>();
            var group = Guid.NewGuid();
            // With no answer set for GetLookupRequest, the group counts as inactive, and the
            // request still carries its id.
            Assert.False(lookups.IsPackGroupActive(group));
            Assert.Equal(group, Sent<GetLookupRequest>().EntityId);

            StandInServer.SetAnswer<GetLookupRequest>(new LookupResponse { Entity = new LookupHeaderDTO { Id = group, IsActive = true } });
            // The second call sees the new answer, so the earlier false result was not kept.
            Assert.True(lookups.IsPackGroupActive(group));

            StandInServer.SetAnswer<GetSupplierRequest>(new SupplierResponse { Entity = new SupplierFullDTO { IsActive = false } });
            // A supplier that the server returns as inactive does not count as active.
            Assert.False(lookups.IsSupplierActive(Guid.NewGuid()));
        }
    }
}
