/*
 * Drives the non-conformance screens: add, multi-add, the pack contents picker and the active
 * list, plus the ribbon commands that start them. Each test primes StandInServer answers per
 * request type and opens a screen with URI query parameters. It then executes commands or
 * publishes Prism events and inspects the recorded requests, scans, notices and the screen's
 * model. Screens that load lookup lists on opening are preceded by AnswerTheLists, so each of
 * those list requests has an empty reply. Where WashRoom is loaded, the pack scan requests sent by
 * the add screen are expected to carry it as their module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.CrossModule.CustomValidation;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Raise a non-conformance (single, multi or ad hoc) and view the active ones.
    /// </summary>
    public sealed class NonConformanceTests : IDisposable
    {
        /// <summary>
        /// The shared print parts and the five types exercised here are joined into one array for
        /// the harness constructor.
        /// </summary>
        private readonly CrossModuleJobs _jobs = new CrossModuleJobs(CrossModuleJobs.PrintParts.Concat(new[]
        {
            typeof(CommonViewModel), typeof(NonConformanceAddViewModel), typeof(NonConformanceLogNumberValidator), typeof(NonConformanceActiveViewModel), typeof(NonConformanceAddContentsViewModel)
        }).ToArray());

        /// <summary>
        /// xUnit disposes each test's instance, ending the harness with the test.
        /// </summary>
        public void Dispose()
        {
            _jobs.Dispose();
        }

        /// <summary>
        /// The lists the non-conformance screen loads when it opens.
        /// </summary>
        private static void AnswerTheLists()
        {
            // Each lookup receives an empty list; the tests need these requests answered but never
            // read the contents.
            StandInServer.SetAnswer<GetNonConformanceModuleReasonRequest>(new NonConformanceReasonListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetNCRootCauseLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetNCActionStatusLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetNCPatientImpactLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetNCReportIssueToLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<GetAllOperatorRequest>(new OperatorListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetAllOperatorContactEmailRequest>(new OperatorContactEmailListResponse { Entities = new List<ContactEmailDTO>() });
        }

        [Fact]
        public void TheRibbonAsksForAnOperatorWhoMayScanEnterOrViewNonConformances()
        {
            // The four commands are executed without checking CanExecute and with no module
            // loaded.
            var ribbon = _jobs.Parts.Get<ICommonViewModel>();

            ribbon.NonConformanceCommand.Execute(null);
            ribbon.NonConformanceMultiCommand.Execute(null);
            ribbon.AdhocNonConformanceCommand.Execute(null);
            ribbon.ViewNonConformanceCommand.Execute(null);

            // The scans are compared in execution order. Single and multi add ask for
            // CSSADScanNonCon, ad hoc for CSSADEnterNonCon and viewing for CSSADActiveNonCon.
            // Single() requires each scan to carry exactly one permission.
            Assert.Equal(new[] { PermissionEnum.CSSADScanNonCon, PermissionEnum.CSSADScanNonCon, PermissionEnum.CSSADEnterNonCon, PermissionEnum.CSSADActiveNonCon },
                _jobs.Scans.Select(s => s.PermissionsRequired.Single()).ToArray());
        }

        [Fact]
        public void ARefusedScanLeavesNoPackLookupWaiting()
        {
            // The add view is registered so any navigation to it would be recorded.
            var add = _jobs.Parts.AddView("NonConformanceAddView");
            _jobs.Parts.Get<ICommonViewModel>().NonConformanceCommand.Execute(null);

            // A refused scan is published before a pack lookup result for TRAY1. The refusal must
            // end the wait for a pack, so the later lookup opens nothing.
            _jobs.Parts.Events.GetEvent<OperatorScanNotAuthorisedEvent>().Publish(null);
            _jobs.Parts.Events.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Publish(new ScanPackLookUpResultDTO { UniqueCode = "TRAY1" });

            Assert.Empty(add.NavigatedTo);
        }

        [Fact]
        public void ActiveNonConformancesForAPackAreSearchedNewestFirstAndViewingNeedsPermission()
        {
            var record = new NonConformancePackHeaderDTO { Id = Guid.NewGuid() };
            // One matching record, with TotalNumberOfRecords 1 agreeing with the single entity
            // returned.
            StandInServer.SetAnswer<SearchNonConformancePackRequest>(new NonConformancePackSearchResponse { Entities = new List<NonConformancePackHeaderDTO> { record }, TotalNumberOfRecords = 1 });

            // Opening with a UniqueCode restricts the search to that pack.
            var active = _jobs.Open<INonConformanceActiveViewModel>("NonConformanceActiveView", new UriQuery { { "UniqueCode", "TRAY1" } });
            // The only result is selected so ViewItemCommand is judged with a selection; it still
            // stays disabled because no operator holding the viewing permission has been scanned.
            active.SelectedResult = active.Results.Single();

            // The filter sent carries the code as given, newest first, and excludes nothing by
            // sign-off.
            var filter = CrossModuleJobs.Sent<SearchNonConformancePackRequest>().EntityFilter;
            Assert.Equal("TRAY1", filter.UniqueCode);
            Assert.True(filter.SortNewestFirst);
            Assert.Equal(FilterExclusionTypeEnum.NoFilter, filter.SignedOffFilterType);
            // When a pack code is given, the reason list is not requested; the next test covers
            // the case without one.
            Assert.Empty(StandInServer.ReceivedRequests.OfType<GetAllNonConformanceReasonRequest>());
            Assert.False(((NonConformanceActiveViewModel)active).ViewItemCommand.CanExecute(null));
        }

        [Fact]
        public void WithoutAPackTheReasonFilterIsOffered()
        {
            // One reason, "Damaged", is answered. Opening with no UniqueCode should load it into
            // NCReasonList and search with a null code.
            StandInServer.SetAnswer<GetAllNonConformanceReasonRequest>(new NonConformanceReasonListResponse { Entities = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.NewGuid(), "Damaged", true) } });
            var active = (NonConformanceActiveViewModel)_jobs.Open<INonConformanceActiveViewModel>("NonConformanceActiveView");

            Assert.Equal("Damaged", active.NCReasonList.Single().Description);
            Assert.Null(CrossModuleJobs.Sent<SearchNonConformancePackRequest>().EntityFilter.UniqueCode);
        }

        [Fact]
        public void APackOpenedForANonConformanceIsScannedAtItsLotAndAScannedReasonIsTakenButSavingNeedsAnOperator()
        {
            // WashRoom is loaded so the pack scan request can be checked for the current module.
            _jobs.Parts.Authorization.OnModuleLoaded(ModuleEnum.WashRoom);
            // The server's pack has lot 5 while the query asks for lot 3; the screen must keep the
            // requested 3.
            var pack = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY1", Lot = 5 };
            var reason = new NonConformanceReasonHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "DAM" };
            StandInServer.SetAnswer<ScanPackForNonConformanceRequest>(new NonConformanceScannedPackResponse { ScanPackResult = new ScanPackNonConformDTO { Status = ScanStatusEnum.Success, Pack = pack } });
            StandInServer.SetAnswer<ScanReasonForNonConformanceRequest>(new ScannedNonConformanceReasonResponse { ScanReasonResult = new ScanNonConformanceReasonResultDTO { Status = ScanStatusEnum.Success, NonConformanceReason = reason } });
            AnswerTheLists();

            // The lowercase codes in the query and reason field must leave upper-cased: "tray1" as
            // "TRAY1" and "dam" as "DAM".
            var screen = (NonConformanceAddViewModel)_jobs.Open<INonConformanceAddViewModel>("NonConformanceAddView", new UriQuery { { "UniqueCode", "tray1" }, { "LotNumber", "3" } });
            screen.ReasonCode = "dam";
            screen.DoReasonScan.Execute(null);

            // The most recent pack scan request is the one inspected.
            var scan = StandInServer.ReceivedRequests.OfType<ScanPackForNonConformanceRequest>().Last();
            Assert.Equal("TRAY1", scan.ScannedCode);
            Assert.Equal(ModuleEnum.WashRoom, scan.Module);
            // The model takes the scanned pack's Id as PackId and the scanned reason's Id as its
            // reason.
            Assert.Equal(pack.Id, screen.Model.PackId);
            Assert.Equal(3, screen.Lot);
            Assert.Equal("DAM", CrossModuleJobs.Sent<ScanReasonForNonConformanceRequest>().ScannedCode);
            Assert.Equal(reason.Id, screen.Model.NonConformanceReasonId);
            // With no operator scanned, saving stays disabled although pack and reason are set.
            Assert.False(screen.SaveCommand.CanExecute());
        }

        [Fact]
        public void SeveralPacksAreScannedInTurnForOneNonConformanceAndAPackScannedTwiceIsRefused()
        {
            _jobs.Parts.Authorization.OnModuleLoaded(ModuleEnum.WashRoom);
            AnswerTheLists();
            var pack = new PackHeaderDTO { Id = Guid.NewGuid(), PackId = Guid.NewGuid(), UniqueCode = "TRAY1" };
            // Every pack scan is answered with this same pack whatever code is sent, so the second
            // scan returns a pack already in the list.
            StandInServer.SetAnswer<ScanPackForNonConformanceRequest>(new NonConformanceScannedPackResponse { ScanPackResult = new ScanPackNonConformDTO { Status = ScanStatusEnum.Success, Pack = pack, AllowedNewPositions = new List<NonConformNewPositionEnum>() } });

            // IsMultiAdd with two UniqueCode entries makes the screen scan both packs as it opens.
            var screen = (NonConformanceAddViewModel)_jobs.Open<INonConformanceAddViewModel>("NonConformanceAddView", new UriQuery { { "IsMultiAdd", "true" }, { "UniqueCode", "tray1" }, { "UniqueCode", "tray2" } });

            // The scans go out last code first, TRAY2 before TRAY1, both upper-cased.
            Assert.Equal(new[] { "TRAY2", "TRAY1" }, StandInServer.ReceivedRequests.OfType<ScanPackForNonConformanceRequest>().Select(r => r.ScannedCode));
            // Only one entry survives in PacksToAdd, carrying the pack's PackId.
            Assert.Equal(pack.PackId, screen.PacksToAdd.Single().PackId);
            // The repeated pack is refused with a single notice containing "Item already added".
            Assert.Contains("Item already added", _jobs.Notices.Single().Content.ToString());
        }

        [Fact]
        public void TheScannedPacksItemsAreOfferedAndTheItemsChosenAreKept()
        {
            _jobs.Parts.Authorization.OnModuleLoaded(ModuleEnum.WashRoom);
            AnswerTheLists();
            // One item line (GIAI "G1", quantity 2) and one header line; only the item line should
            // be offered for selection.
            var items = new List<PackItemHeaderDTO> { new PackItemHeaderDTO { LineType = PackItemLineTypeEnum.Item, GIAI = "G1", Quantity = 2 }, new PackItemHeaderDTO { LineType = PackItemLineTypeEnum.Header } };
            StandInServer.SetAnswer<ScanPackForNonConformanceRequest>(new NonConformanceScannedPackResponse { ScanPackResult = new ScanPackNonConformDTO { Status = ScanStatusEnum.Success, Pack = new PackHeaderDTO { Id = Guid.NewGuid() }, PackItems = items } });
            var screen = (NonConformanceAddViewModel)_jobs.Open<INonConformanceAddViewModel>("NonConformanceAddView", new UriQuery { { "UniqueCode", "TRAY1" } });
            // The contents view is registered with the resolved contents view model, so the test
            // can read what the add screen hands it.
            var contents = _jobs.Parts.AddView("NonConformanceAddContentsView", _jobs.Parts.Get<INonConformanceAddContentsViewModel>());

            screen.PackItemsCommand.Execute(null);
            var offered = ((NonConformanceAddContentsViewModel)contents).NonConformancePackItems;
            // The one offered item is chosen and saved, then the picker is reopened; the choice
            // must still be selected.
            offered.Single().IsSelected = true;
            ((NonConformanceAddContentsViewModel)contents).SaveCommand.Execute(null);
            screen.PackItemsCommand.Execute(null);

            // The header line is left out, so exactly one row is offered, carrying the item's
            // GIAI.
            Assert.Equal("G1", offered.Single().PackItemGIAI);
            Assert.True(((NonConformanceAddContentsViewModel)contents).NonConformancePackItems.Single().IsSelected);
        }
    }
}
