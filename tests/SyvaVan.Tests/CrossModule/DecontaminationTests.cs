/*
 * Covers decontamination certificates through the ribbon, the pack search, single-pack, ad hoc,
 * multi-pack, active-list and detail screens, and certificate printing. Each test gets a
 * CrossModuleJobs composed from the printing parts and the decontamination view models. The
 * constructor gives StandInServer one repair location and one contamination type, Blood, so
 * screens that load these lookups get answers. Screens are opened through Open with a query or a
 * region context, and results are read from the requests StandInServer received, the views
 * navigated to, and the recorded notices and scans. No scan is answered, so every save, view and
 * reprint command checked here stays disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Decontamination certificates: from a found pack, ad hoc, and viewing the active ones.
    /// </summary>
    public sealed class DecontaminationTests : IDisposable
    {
        /// <summary>
        /// The print parts are included because the certificate screens import the module's print
        /// services; the seven decontamination view models are added to them.
        /// </summary>
        private readonly CrossModuleJobs _jobs = new CrossModuleJobs(CrossModuleJobs.PrintParts.Concat(new[]
        {
            typeof(CommonViewModel), typeof(PackDecontaminationSearchResultViewModel), typeof(PackDecontaminationViewModel),
            typeof(AdHocDecontaminationViewModel), typeof(PackDecontaminationActiveViewModel), typeof(PackDecontaminationMultiAddViewModel), typeof(PackDecontaminationDetailViewModel)
        }).ToArray());

        /// <summary>
        /// Kept as a field so a test can compare the ticked contamination type ids against its Id.
        /// </summary>
        private readonly LookupHeaderDTO _blood = new LookupHeaderDTO { Id = Guid.NewGuid(), Description = "Blood" };

        public DecontaminationTests()
        {
            // These answers hold for every test unless a test sets a new answer for the same
            // request type, as the pack-no-longer-found test does.
            StandInServer.SetAnswer<GetAllRepairServiceLocationRequest>(new RepairServiceLocationListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.NewGuid(), "Repairs Ltd", true) } });
            StandInServer.SetAnswer<GetContaminationTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO> { _blood } });
        }

        public void Dispose()
        {
            _jobs.Dispose();
        }

        [Fact]
        public void TheRibbonAsksForAnOperatorWhoMayCreateOrViewCertificates()
        {
            // The tests reach the decontamination commands through the concrete CommonViewModel.
            var ribbon = (CommonViewModel)_jobs.Parts.Get<ICommonViewModel>();

            ribbon.DecontaminationFromPackCommand.Execute(null);
            ribbon.DecontaminationAdhocCommand.Execute(null);
            ribbon.DecontaminationMultiPackCommand.Execute(null);
            ribbon.DecontaminationViewCommand.Execute(null);

            // From pack, ad hoc and multi-pack each ask for CSSADDecon and view asks for
            // CSSADActiveDecon, one scan per command in the order run.
            Assert.Equal(new[] { PermissionEnum.CSSADDecon, PermissionEnum.CSSADDecon, PermissionEnum.CSSADDecon, PermissionEnum.CSSADActiveDecon },
                _jobs.Scans.Select(s => s.PermissionsRequired.Single()).ToArray());
        }

        [Fact]
        public void TheOnlyPackFoundOpensItsCertificateWithTheLotFromTheScannedCode()
        {
            var pack = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY1", Lot = 3 };
            // The pack's own Lot is 3, yet the certificate opens with lot 12, which shows the lot
            // is taken from the scanned code and not from the record.
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { pack }, TotalNumberOfRecords = 1 });
            var certificate = _jobs.Parts.AddView("PackDecontaminationView");
            var search = (PackDecontaminationSearchResultViewModel)_jobs.Open<IPackDecontaminationSearchResultViewModel>("PackDecontaminationSearchResultView");

            // "TRAY100012" is sent whole as QuickFind with the lot check flag set; the answer
            // holds one pack, so its certificate opens at once with the pack id and "12" as
            // LotNumber.
            search.SearchText = "TRAY100012";
            search.LocateRecordCommand.Execute(null);

            var filter = CrossModuleJobs.Sent<SearchPackRequest>().EntityFilter;
            Assert.Equal("TRAY100012", filter.QuickFind);
            Assert.True(filter.QuickFindCheckForLotNumber);
            var opened = certificate.NavigatedTo.Single().Parameters;
            Assert.Equal(pack.Id.ToString(), opened["id"]);
            Assert.Equal("12", opened["LotNumber"]);
        }

        [Fact]
        public void TheCertificateAsksForThePackItWasOpenedForAndSavingNeedsPermission()
        {
            var pack = new PackDecontaminationDTO { PackId = Guid.NewGuid(), LotNumber = 3, UniqueCode = "TRAY1", Description = "Major set" };
            StandInServer.SetAnswer<GetPackForDecontaminationRequest>(new PackDecontaminationResponse { Entity = pack });
            var id = Guid.NewGuid();

            // The query carries a pack id and lot, and the screen asks for the pack by that id
            // when navigated to.
            var screen = (PackDecontaminationViewModel)_jobs.Open<IPackDecontaminationViewModel>("PackDecontaminationView", new UriQuery { { "id", id.ToString() }, { "LotNumber", "12" } });

            Assert.Equal(id, CrossModuleJobs.Sent<GetPackForDecontaminationRequest>().EntityId);
            Assert.False(screen.Model.IsAdhoc);
            // No operator permission has been granted, so Save stays disabled for a pack
            // certificate.
            Assert.False(screen.SaveCommand.CanExecute());
        }

        [Fact]
        public void AnAdHocCertificateStartsAdHocAndSavingNeedsPermission()
        {
            var screen = (AdHocDecontaminationViewModel)_jobs.Open<IAdHocDecontaminationViewModel>("AdHocDecontaminationView");

            Assert.True(screen.Model.IsAdhoc);
            Assert.False(screen.SaveCommand.CanExecute());
            // Opening the ad hoc screen sends no save request.
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SaveDecontaminationRequest>());
        }

        [Fact]
        public void ActiveCertificatesAreSearchedWithoutDecontaminatedItemsAndViewingNeedsPermission()
        {
            var record = new DecontaminationHeaderDTO { Id = Guid.NewGuid() };
            StandInServer.SetAnswer<SearchDecontaminationRequest>(new DecontaminationSearchResponse { Entities = new List<DecontaminationHeaderDTO> { record }, TotalNumberOfRecords = 1 });
            var active = (PackDecontaminationActiveViewModel)_jobs.Open<IPackDecontaminationActiveViewModel>("PackDecontaminationActiveView");

            active.SearchText = "TRAY1";
            // Locating sends a search and fills Results; selecting the one result still leaves
            // view and reprint disabled without permission.
            active.LocateRecordCommand.Execute(null);
            active.SelectedResult = active.Results.Single();

            // Last is used so the check reads the search sent by Locate, whatever may have been
            // sent when the screen opened.
            var filter = StandInServer.ReceivedRequests.OfType<SearchDecontaminationRequest>().Last().EntityFilter;
            Assert.Equal("TRAY1", filter.QuickFind);
            Assert.Equal(FilterExclusionTypeEnum.ExcludeDecontaminatedItems, filter.AdHocFilterType);
            Assert.Null(filter.TransferPointIds);
            Assert.False(active.ViewItemCommand.CanExecute(null));
            Assert.False(active.ReprintCommand.CanExecute(null));
        }

        [Fact]
        public void AMultiPackCertificateTakesEachValidScannedPackOnceAndCertifiesOnlyWithPacks()
        {
            // The module loaded here is the one the validation request carries as
            // RequestingModule.
            _jobs.Parts.Authorization.OnModuleLoaded(ModuleEnum.WashRoom);
            var pack = new PackValidationDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY1", IsValid = true };
            StandInServer.SetAnswer<ValidatePackForDecontaminationRequest>(new PackDecontaminationValidationResponse { PackValidation = pack });
            StandInServer.SetAnswer<GetPackForDecontaminationRequest>(new PackDecontaminationResponse { Entity = new PackDecontaminationDTO { PackId = pack.Id, UniqueCode = "TRAY1" } });
            var screen = (PackDecontaminationMultiAddViewModel)_jobs.Open<IPackDecontaminationMultiAddViewModel>("PackDecontaminationMultiAddView");
            Assert.False(screen.CreateCertificateCommand.CanExecute(null));

            // The same code is scanned twice: the first scan validates the pack and fetches it by
            // the validated id, and the second is refused with an "already been added" notice, so
            // PacksToAdd keeps one entry and only one fetch is sent.
            screen.ScannedCode = "TRAY1";
            screen.DoScan.Execute(null);
            screen.ScannedCode = "TRAY1";
            screen.DoScan.Execute(null);

            var sent = StandInServer.ReceivedRequests.OfType<ValidatePackForDecontaminationRequest>().First();
            Assert.Equal("TRAY1", sent.PackReference);
            Assert.Equal(ModuleEnum.WashRoom, sent.RequestingModule);
            Assert.Equal(pack.Id, CrossModuleJobs.Sent<GetPackForDecontaminationRequest>().EntityId);
            Assert.Equal("TRAY1", screen.PacksToAdd.Single().UniqueCode);
            Assert.Contains("already been added", _jobs.Notices.Single().Content.ToString());
            // Create certificate, disabled while no packs are listed, is enabled once a pack is
            // added.
            Assert.True(screen.CreateCertificateCommand.CanExecute(null));
        }

        [Fact]
        public void TheContaminationTypesAndRepairLocationsAreLoadedAndTheTypesTickedAreTaken()
        {
            var screen = (AdHocDecontaminationViewModel)_jobs.Open<IAdHocDecontaminationViewModel>("AdHocDecontaminationView");
            ((InteractionRequest<Confirmation>)screen.SelectedItemRequest).Raised += (s, e) =>
            {
                // The handler plays the dialog: it ticks the only listed type, Blood, confirms and
                // calls back, so the screen reads the choice as an operator's.
                var choice = (Confirmation)e.Context;
                ((List<SelectedItemViewModel>)choice.Content).Single().IsSelected = true;
                choice.Confirmed = true;
                e.Callback();
            };

            // Selecting contamination types raises the request handled above, and the ticked Blood
            // id becomes the model's ContaminationTypeIds.
            screen.SelectContaminationTypesCommand.Execute(null);

            Assert.Equal("Repairs Ltd", screen.RepairServiceLocationList.Single().Description);
            Assert.Equal(new[] { _blood.Id }, screen.Model.ContaminationTypeIds);
            Assert.True(screen.IsContaminationTypeSelected);
        }

        [Fact]
        public void AViewedCertificateShowsItsAnswersAsGiven()
        {
            var certificate = new DecontaminationFullDTO { IsContaminated = true, ContaminationReason = "Blood" };

            // The certificate is passed as region context, and the screen takes that same object
            // as its Model.
            var screen = (PackDecontaminationDetailViewModel)_jobs.Open<IPackDecontaminationDetailViewModel>("PackDecontaminationDetailView", null, certificate);

            Assert.Same(certificate, screen.Model);
            // Only IsContaminated and ContaminationReason are set on the certificate; these flags
            // are what the screen derives from them.
            Assert.True(screen.IsContaminated);
            Assert.False(screen.IsNotContaminated);
            Assert.True(screen.IsDeContaminateNotKnown);
            Assert.True(screen.IsContaminationReasonEnabled);
        }

        [Fact]
        public void ACertificateForAPackNoLongerFoundOpensWithoutIt()
        {
            // With empty lookups and a pack answer that has no Entity, the screen still opens in
            // the popup region and its model has no Reference.
            StandInServer.SetAnswer<GetAllRepairServiceLocationRequest>(new RepairServiceLocationListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetContaminationTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetPackForDecontaminationRequest>(new PackDecontaminationResponse());

            var screen = (PackDecontaminationViewModel)_jobs.Open<IPackDecontaminationViewModel>("PackDecontaminationView", new UriQuery { { "id", Guid.NewGuid().ToString() }, { "LotNumber", "12" } });

            Assert.Contains(screen, _jobs.Parts.ViewsIn("PopupRegion"));
            Assert.Null(screen.Model.Reference);
        }

        [Fact]
        public void ACertificateRunStoppedByAFailedCertificateIsNotResumedByALaterPrint()
        {
            var first = Guid.NewGuid();
            var last = Guid.NewGuid();
            var errors = new List<string>();
            // Print failures surface as ShowRequestResponseErrorEvent titles, collected here.
            _jobs.Parts.Events.GetEvent<ShowRequestResponseErrorEvent>().Subscribe(e => errors.Add(e.Title));
            var service = _jobs.Parts.Get<ICrossModulePrintService>();

            // The certificates' data cannot be loaded, so the first one printed fails.
            service.PrintDecontaminationCertificates(new List<Guid> { first, last }, new DeconPrintOptionViewModel { SelectedPrinter = "Laser 1" });
            // The single request is for last, so the run starts from the end of the list; its
            // failure, reported as "Print Error", stops the run before first is fetched.
            Assert.Equal(last, CrossModuleJobs.Sent<GetPrintDecontaminationRequest>().EntityId);
            Assert.Contains("Print Error", errors);

            // Another certificate, printed later, reports that it was printed.
            _jobs.Parts.Events.GetEvent<CompositePresentationEvent<PrintDecontaminationFullDTO>>().Publish(new PrintDecontaminationFullDTO());

            // After the later printed-certificate event there is still exactly one request, for
            // last, so the stopped run did not go on to first.
            Assert.Equal(last, CrossModuleJobs.Sent<GetPrintDecontaminationRequest>().EntityId);
        }
    }
}
