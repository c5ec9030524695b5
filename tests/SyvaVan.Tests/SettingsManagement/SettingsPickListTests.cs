/*
 * Checks that each settings screen fills its pick lists once it is opened by navigation. The
 * constructor answers the site-location and transfer-point list requests with SiteB ahead of
 * SiteA, so a test that expects { SiteA, SiteB } shows that the screen reorders what it receives.
 * Each test sets answers for any further lookups, opens the screen through Open (which adds the
 * view and navigates to it with the query as parameters), then reads either the requests
 * StandInServer recorded, through Sent, or the lists on the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.SettingsArea
{
    /// <summary>
    /// The settings screens' pick lists are loaded when the screen opens.
    /// </summary>
    public sealed class SettingsPickListTests : SettingsParts
    {
        /// <summary>
        /// Shared by every test in the class. Only the descriptions set the expected order, and B
        /// is declared and answered first so that an unsorted list would fail the assertions.
        /// </summary>
        private static readonly ForeignKeyItem SiteB = new ForeignKeyItem { Id = Guid.NewGuid(), Description = "B" };
        private static readonly ForeignKeyItem SiteA = new ForeignKeyItem { Id = Guid.NewGuid(), Description = "A" };

        /// <summary>
        /// xUnit builds a new instance for each test, so these answers are set after the base
        /// constructor has reset StandInServer and before any screen is opened.
        /// </summary>
        public SettingsPickListTests()
        {
            StandInServer.SetAnswer<GetAllProcessingSiteLocationRequest>(new SiteLocationListResponse { Entities = new List<ForeignKeyItem> { SiteB, SiteA } });
            StandInServer.SetAnswer<GetAllTransferPointRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem> { SiteB, SiteA } });
        }

        [Fact]
        public void TheMachineCycleAdjustKeepsTheMachineTypeAndIdItWasOpenedWith()
        {
            var id = Guid.NewGuid();
            // An empty CycleNos list gives the load a response; the test looks only at the request
            // and the model.
            StandInServer.SetAnswer<CycleChangeRequest>(new CycleChangeResponse { Entity = new CycleChangeDTO { CycleNos = new List<ForeignKeyItem>() } });
            // The query carries MachineType and id; the test expects the id in both
            // CycleChangeRequest.CycleChange.MachineId and Model.MachineId, and "Washer" in
            // Model.MachineType.
            var screen = (MachineAdjustCyclesViewModel)Open<IMachineAdjustCyclesViewModel>("MachineAdjustCyclesView", "?MachineType=Washer&id=" + id);

            Assert.Equal(id, Sent<CycleChangeRequest>().CycleChange.MachineId);
            Assert.Equal("Washer", screen.Model.MachineType);
            Assert.Equal(id, screen.Model.MachineId);
        }

        [Fact]
        public void TheTrolleyRepairAndServiceSendsOfferTheRepairServiceLocationsFirstOneChosen()
        {
            // Locations come back B then A; both screens are expected to show A then B and
            // preselect A.
            StandInServer.SetAnswer<GetAllRepairServiceLocationRequest>(new RepairServiceLocationListResponse { Entities = new List<ForeignKeyItem> { SiteB, SiteA } });
            StandInServer.SetAnswer<GetTrolleyForRepairServiceSendRequest>(new TrolleyRepairServiceSendResponse { Entity = new DespatchTrolleySendToRepairServiceDTO() });
            // Each screen is opened with its own new id, one after the other in the same popup
            // region.
            var repair = (DespatchTrolleyRepairSendViewModel)Open<IDespatchTrolleyRepairSendViewModel>("DespatchTrolleyRepairSendView", "?id=" + Guid.NewGuid());
            var service = (DespatchTrolleyServiceSendViewModel)Open<IDespatchTrolleyServiceSendViewModel>("DespatchTrolleyServiceSendView", "?id=" + Guid.NewGuid());

            Assert.Equal(new[] { SiteA, SiteB }, repair.RepairServiceLocationList);
            // The repair screen exposes the chosen location as its own property, while the service
            // screen keeps it on Model.
            Assert.Equal(SiteA.Id, repair.RepairServiceLocationId);
            Assert.Equal(new[] { SiteA, SiteB }, service.RepairServiceLocationList);
            Assert.Equal(SiteA.Id, service.Model.RepairServiceLocationId);
        }

        [Fact]
        public void TheAutoclaveScreenLoadsTheSterileMethodsAndExternalSystems()
        {
            var system = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "IPR" };
            // Sterile methods are answered with an empty list; the test checks only that they were
            // asked for.
            StandInServer.SetAnswer<GetPackSterileMethodLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetActiveExternalSystemLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { system } });
            var screen = (AutoclaveAddEditViewModel)Open<IAutoclaveAddEditViewModel>("AutoclaveAddEditView");

            Assert.NotNull(Sent<GetPackSterileMethodLookupListRequest>());
            // A single external system, so this assertion checks only that it is passed through,
            // not any ordering.
            Assert.Equal(new[] { system }, screen.ExternalSystemList);
        }

        [Fact]
        public void ANewWasherTakesTheFirstWasherTypeAndOffersTheExternalSystems()
        {
            var standard = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Standard", SortOrder = 1 };
            var tunnel = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Tunnel", SortOrder = 2 };
            var system = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "IPR" };
            // Tunnel (SortOrder 2) is answered ahead of Standard (SortOrder 1); expecting Standard
            // as the default shows the screen takes the lowest SortOrder, not the first entry
            // received.
            StandInServer.SetAnswer<GetWasherTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { tunnel, standard } });
            StandInServer.SetAnswer<GetActiveExternalSystemLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { system } });
            StandInServer.SetAnswer<GetPackRatingLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            var screen = (WasherAddEditViewModel)Open<IWasherAddEditViewModel>("WasherAddEditView");

            Assert.Equal(standard.Id, screen.WasherTypeId);
            Assert.Equal(new[] { system }, screen.ExternalSystemList);
        }

        [Fact]
        public void TheRouteScreenOffersTheProcessingSitesAndLoadsTheTransferPointsForItsStops()
        {
            // No answers besides the constructor's are set, so this screen reads only the
            // site-location and transfer-point lists.
            var screen = (RouteAddEditViewModel)Open<IRouteAddEditViewModel>("RouteAddEditView");

            Assert.Equal(new[] { SiteA, SiteB }, screen.SiteLocations);
            // Transfer points are only checked as requested, since the screen loads them for its
            // stops rather than exposing them here.
            Assert.NotNull(Sent<GetAllTransferPointRequest>());
        }

        [Fact]
        public void TheTriggeredEventContactScreenOffersTheEventTypesSitesEmailContactsAndTransferPoints()
        {
            var theatre = new TriggeredEventTypeDTO { Id = Guid.NewGuid(), Description = "Theatre", EventType = TriggeredEventTypeEnum.NonConformanceInTheatre };
            StandInServer.SetAnswer<GetTriggeredEventTypeListRequest>(new TriggeredEventTypeListResponse { Entities = new List<TriggeredEventTypeDTO> { theatre } });
            var contact = new ForeignKeyItem { Id = Guid.NewGuid(), Description = "Ward sister" };
            StandInServer.SetAnswer<GetAllEmailContactRequest>(new ContactListResponse { Entities = new List<ForeignKeyItem> { contact } });
            // Event types and contacts each hold one entry; sites and transfer points come from
            // the constructor's B-then-A answers and are expected sorted.
            var screen = (TriggeredEventContactAssignViewModel)Open<ITriggeredEventContactAssignViewModel>("TriggeredEventContactAssignView");

            Assert.Equal(new[] { theatre }, screen.EventTypeList);
            Assert.Equal(new[] { SiteA, SiteB }, screen.SiteLocationList);
            Assert.Equal(new[] { SiteA, SiteB }, screen.TransferPointList);
            Assert.Equal(new[] { contact }, screen.ContactNameList);
        }
    }
}
