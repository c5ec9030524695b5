/*
 * Exercises the ribbon's three priority commands, the pack priority search and the priority add
 * screen. The search view model's concrete type is loaded by name from the interface's assembly,
 * and its commands and SearchText are reached by reflection. Find primes the pack search answer,
 * opens the search with a PriorityType and locates "TRAY". Chosen packs then go to the add view
 * for a temporary priority, or to a confirmed SavePackPriorityRequest for removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Set a temporary or permanent pack priority, or remove it: the ribbon's operator scan and the
    /// priority search that hands the chosen packs on.
    /// </summary>
    public sealed class PackPriorityTests : IDisposable
    {
        /// <summary>
        /// Assembly.GetType returns null when the name does not resolve, so a renamed view model
        /// would make every use of Search fail.
        /// </summary>
        private static readonly Type Search = typeof(IPackPrioritySearchResultViewModel).Assembly.GetType("SyvaVan.Client.Modules.CrossModule.ViewModels.PackPrioritySearchResultViewModel");

        private readonly CrossModuleJobs _jobs = new CrossModuleJobs(typeof(CommonViewModel), Search, typeof(PackPriorityAddViewModel));

        /// <summary>
        /// Each pack has a distinct header Id and PackId: navigation passes the Id, while the save
        /// request carries the PackId.
        /// </summary>
        private readonly PackHeaderDTO _first = new PackHeaderDTO { Id = Guid.NewGuid(), PackId = Guid.NewGuid(), UniqueCode = "TRAY1" };

        private readonly PackHeaderDTO _second = new PackHeaderDTO { Id = Guid.NewGuid(), PackId = Guid.NewGuid(), UniqueCode = "TRAY2" };

        public void Dispose()
        {
            _jobs.Dispose();
        }

        /// <summary>
        /// Reads an ICommand property by name from the concrete search type.
        /// </summary>
        private static ICommand Command(object screen, string name)
        {
            return (ICommand)Search.GetProperty(name).GetValue(screen);
        }

        /// <summary>
        /// TotalNumberOfRecords equals the pack count, so the result is one complete page; with no
        /// packs the search finds nothing.
        /// </summary>
        private IPackPrioritySearchResultViewModel Find(string priorityType, params PackHeaderDTO[] found)
        {
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = found.ToList(), TotalNumberOfRecords = found.Length });
            var search = _jobs.Open<IPackPrioritySearchResultViewModel>("PackPrioritySearchResultView", new UriQuery { { "PriorityType", priorityType } });
            // The text is set on the filter's QuickFind; the later-page test sets SearchText
            // instead.
            search.Filter.QuickFind = "TRAY";
            Command(search, "LocateRecordCommand").Execute(null);
            return search;
        }

        [Fact]
        public void EachPriorityCommandAsksForAnOperatorWhoMaySetPriorities()
        {
            var ribbon = (CommonViewModel)_jobs.Parts.Get<ICommonViewModel>();

            ribbon.TemporaryPriorityCommand.Execute(null);
            ribbon.PermanentPriorityCommand.Execute(null);
            ribbon.RemovePriorityCommand.Execute(null);

            // Each command records one scan that requires only CSSADPackPriority, giving three
            // scans for three commands.
            Assert.All(_jobs.Scans, s => Assert.Equal(new[] { PermissionEnum.CSSADPackPriority }, s.PermissionsRequired));
            Assert.Equal(3, _jobs.Scans.Count);
        }

        [Fact]
        public void ATemporaryPriorityFindsPacksAndOpensThePriorityForTheChosenOne()
        {
            var add = _jobs.Parts.AddView("PackPriorityAddView");
            var search = Find("Temporary", _first, _second);

            // The temporary priority search excludes loaned-out packs and also tries the text as a
            // lot number.
            var filter = CrossModuleJobs.Sent<SearchPackRequest>().EntityFilter;
            Assert.Equal("TRAY", filter.QuickFind);
            Assert.False(filter.IsLoanedOut);
            Assert.True(filter.QuickFindCheckForLotNumber);
            // Two hits, so nothing opens until a choice is made.
            Assert.Empty(add.NavigatedTo);

            // Both the selected set and the current result are set before SetPriorityCommand runs.
            search.SetSelectedResults(new[] { _second });
            search.SelectedResult = _second;
            Command(search, "SetPriorityCommand").Execute(null);

            // The add view receives the priority type and the chosen pack's header Id, and the
            // search leaves PopupRegion.
            var opened = add.NavigatedTo.Single().Parameters;
            Assert.Equal("Temporary", opened["PriorityType"]);
            Assert.Equal(_second.Id.ToString(), opened["id"]);
            Assert.DoesNotContain(search, _jobs.Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void RemovingAPriorityLooksOnlyAtPrioritisedPacksAndSavesNoneForThemOnceConfirmed()
        {
            // PriorityType "None" means removal, so the search is limited to Emergency and
            // UrgentTheatre packs.
            var search = Find("None", _first, _second);
            Assert.Equal(new[] { PackPriorityEnum.Emergency, PackPriorityEnum.UrgentTheatre }, CrossModuleJobs.Sent<SearchPackRequest>().EntityFilter.PackPriorities.ToArray());

            search.SetSelectedResults(new[] { _first, _second });
            search.SelectedResult = _first;
            Command(search, "SetPriorityCommand").Execute(null);
            // Removal first asks for confirmation; nothing is saved before the answer.
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SavePackPriorityRequest>());
            _jobs.Confirmations.Single().CallbackWithConfirmation(true);

            // Once confirmed, one request saves PriorityType None for both selected packs, listed
            // by PackId in selection order.
            var saved = CrossModuleJobs.Sent<SavePackPriorityRequest>().Entity;
            Assert.Equal(PackPriorityEnum.None, saved.PriorityType);
            Assert.Equal(new[] { _first.PackId, _second.PackId }, saved.PackIds);
        }

        [Fact]
        public void DecliningTheRemovalSendsNothing()
        {
            var search = Find("None", _first, _second);
            search.SetSelectedResults(new[] { _first });
            search.SelectedResult = _first;
            Command(search, "SetPriorityCommand").Execute(null);
            // Declining the same confirmation sends no save request.
            _jobs.Confirmations.Single().CallbackWithConfirmation(false);
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SavePackPriorityRequest>());
        }

        [Fact]
        public void FindingNoPackIsReported()
        {
            // With no packs primed, a single notice is raised whose content starts with the quoted
            // search text.
            Find("Permanent");
            Assert.StartsWith("The search of 'TRAY' could not find", (string)_jobs.Notices.Single().Content);
        }

        [Fact]
        public void ThePriorityOpensOnTheChosenPackRequestedByItsTransferPointAndSavingNeedsAnOperatorWhoMayLogPriorities()
        {
            // Despatch is loaded so the model's Module can be checked against it.
            _jobs.Parts.Authorization.OnModuleLoaded(ModuleEnum.Despatch);
            var east = new ForeignKeyItem(Guid.NewGuid(), "East", true);
            StandInServer.SetAnswer<GetAllTransferPointRequest>(new TransferPointListResponse { Entities = new List<ForeignKeyItem> { east } });
            // The detail's default transfer point, East, is also in the transfer point list and
            // becomes the screen's TransferPointId.
            StandInServer.SetAnswer<GetPackCoreDetailRequest>(new PackCoreDetailResponse { Entity = new PackCoreDetailDTO { PackId = _first.PackId, UniqueCode = "TRAY1", DefaultTransferPoint = east } });

            var screen = (PackPriorityAddViewModel)_jobs.Open<IPackPriorityAddViewModel>("PackPriorityAddView", new UriQuery { { "PriorityType", "Temporary" }, { "id", _first.Id.ToString() } });

            // The detail request uses the header Id from the query, and the screen lists that one
            // pack to add.
            Assert.Equal(_first.Id, CrossModuleJobs.Sent<GetPackCoreDetailRequest>().EntityId);
            Assert.Equal("TRAY1", screen.PacksToAdd.Single().UniqueCode);
            Assert.Equal(east.Id, screen.TransferPointId);
            Assert.Equal(PackPriorityEnum.Temporary, screen.Model.PriorityType);
            Assert.Equal(ModuleEnum.Despatch, screen.Model.Module);
            // No operator has been scanned, so saving stays disabled.
            Assert.False(screen.SaveCommand.CanExecute());
        }

        [Fact]
        public void ALaterPageWithOnePackWaitsForThePriorityToBeChosen()
        {
            var add = _jobs.Parts.AddView("PackPriorityAddView");
            // The first page holds two packs out of a total of three.
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { new PackHeaderDTO { Id = Guid.NewGuid() }, new PackHeaderDTO { Id = Guid.NewGuid() } }, TotalNumberOfRecords = 3 });
            var search = _jobs.Open<IPackPrioritySearchResultViewModel>("PackPrioritySearchResultView", new UriQuery { { "PriorityType", "Temporary" } });
            // Here the text goes through SearchText by reflection, not through the filter's
            // QuickFind.
            Search.GetProperty("SearchText").SetValue(search, "TRAY");
            ((ICommand)Search.GetProperty("LocateRecordCommand").GetValue(search)).Execute(null);

            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { new PackHeaderDTO { Id = Guid.NewGuid() } }, TotalNumberOfRecords = 3 });
            // Page 2 returns one pack. Since the total exceeds this page, it is not chosen
            // automatically: no selection, no navigation, and the search stays in PopupRegion.
            search.Filter.PageNumber = 2;
            search.SearchCommand.Execute(null);

            Assert.Single(search.Results);
            Assert.Null(search.SelectedResult);
            Assert.Empty(add.NavigatedTo);
            Assert.Contains(search, _jobs.Parts.ViewsIn("PopupRegion"));
        }
    }
}
