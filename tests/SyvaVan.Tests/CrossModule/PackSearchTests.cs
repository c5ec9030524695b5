/*
 * Drives the wash area's pack-search commands and the shared pack search result screen through a
 * CrossModuleJobs harness that builds only the view models listed in _jobs. Server answers are set
 * per request type on StandInServer before the action runs. Each test then checks three things:
 * the request that went out, the navigation recorded on a view registered with AddView, and any
 * notice raised. The area test cannot hand in an operator scan, so Requested reads the navigation
 * arguments the scan callback captured, and the search screen is opened with them. xUnit builds a
 * new instance for each test, so each test gets its own harness and pack, and Dispose releases the
 * harness.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Modules.WashRoom.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// The shared pack search the area screens open: the pack found opens the screen of the
    /// function the area asked for.
    /// </summary>
    public sealed class PackSearchTests : IDisposable
    {
        /// <summary>
        /// The concrete view model is found by its full name in the assembly that holds its
        /// interface. Assembly.GetType returns null when no type has that name.
        /// </summary>
        private static readonly Type SetCheckingSearch = typeof(IAdHocSetCheckingSearchResultViewModel).Assembly.GetType("SyvaVan.Client.Modules.CrossModule.ViewModels.AdHocSetCheckingSearchResultViewModel");

        /// <summary>
        /// The harness receives the print parts that CrossModuleJobs supplies, plus the five view
        /// models these tests open.
        /// </summary>
        private readonly CrossModuleJobs _jobs = new CrossModuleJobs(CrossModuleJobs.PrintParts.Concat(new[]
        {
            typeof(CommonViewModel), typeof(WashAreaViewModel), typeof(PackSearchResultViewModel), SetCheckingSearch, typeof(TrolleyResetSearchViewModel)
        }).ToArray());

        /// <summary>
        /// The Guid is new for each test instance, so the id asserted after navigation can only
        /// come from this pack. Its UniqueCode matches the text the area test types.
        /// </summary>
        private readonly PackHeaderDTO _pack = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY1", Lot = 3 };

        public void Dispose()
        {
            _jobs.Dispose();
        }

        /// <summary>
        /// Sets the answer StandInServer gives to a SearchPackRequest. Called with no packs, the
        /// answer carries an empty list, which is how a search that finds nothing is arranged.
        /// </summary>
        private void Found(params PackHeaderDTO[] packs)
        {
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = packs.ToList() });
        }

        /// <summary>
        /// The navigation an operator scan asks for, as its callback holds it; nobody can pass the
        /// scan here, so the test opens what the scan would open.
        /// </summary>
        private static object[] Requested(OperatorRequirements scan)
        {
            // For a delegate made from a lambda, Target holds the captured values as public
            // fields, and GetFields with no flags returns public fields. Reading each field yields
            // what the callback would navigate with, such as the view name and the UriQuery. If
            // the callback were a static method, Target would be null.
            var target = scan.Callback.Target;
            return target.GetType().GetFields().Select(f => f.GetValue(target)).ToArray();
        }

        [Theory]
        [InlineData("PackExtraProcessCommand", "PackExtraProcessView", null)]
        [InlineData("PackExternalDeconSendCommand", "ExternalDeconSendView", "3")]
        [InlineData("PackExternalDeconReturnCommand", "ExternalDeconReturnView", null)]
        [InlineData("BuildPackCommand", "PackItemBatchAddView", null)]
        public void AWashAreaPackSearchOpensTheScreenOfItsFunctionForTheOnlyPackFound(string areaCommand, string screenName, string lotNumber)
        {
            Found(_pack);
            var screen = _jobs.Parts.AddView(screenName);
            var area = (WashAreaViewModel)_jobs.Parts.Get<IWashAreaViewModel>();

            ((ICommand)typeof(WashAreaViewModel).GetProperty(areaCommand).GetValue(area)).Execute(null);
            // Executing the area command is expected to raise exactly one operator scan; Single
            // throws on none or several.
            var requested = Requested(_jobs.Scans.Single());
            Assert.Contains("PackSearchResultView", requested);
            // The captured UriQuery is passed on unchanged, so the search opens with the function
            // the area chose. OfType plus Single requires exactly one query among the captured
            // values.
            var search = (PackSearchResultViewModel)_jobs.Open<IPackSearchResultViewModel>("PackSearchResultView", requested.OfType<UriQuery>().Single());
            search.SearchText = "TRAY1";
            search.LocateRecordCommand.Execute(null);

            // The typed text goes out as the filter's QuickFind. Because exactly one pack is
            // returned, the mapped screen opens with no selection step.
            Assert.Equal("TRAY1", CrossModuleJobs.Sent<SearchPackRequest>().EntityFilter.QuickFind);
            var opened = screen.NavigatedTo.Single().Parameters;
            Assert.Equal(_pack.Id.ToString(), opened["id"]);
            // Only the external decon send row expects "3", which is the pack's Lot written as
            // text; the other rows expect null.
            Assert.Equal(lotNumber, opened["LotNumber"]);
            // After navigating, the search is no longer in the popup region.
            Assert.DoesNotContain(search, _jobs.Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void OneCharacterDoesNotSearch()
        {
            var search = (PackSearchResultViewModel)_jobs.Open<IPackSearchResultViewModel>("PackSearchResultView", new UriQuery { { "SearchFunction", PackSearchFunctionTypeEnum.PackExtraProcess.ToString() } });

            search.SearchText = "T";

            // With one character, the locate command stays disabled, and ReceivedRequests shows
            // that nothing reached the server.
            Assert.False(search.LocateRecordCommand.CanExecute(null));
            Assert.Empty(StandInServer.ReceivedRequests.OfType<SearchPackRequest>());
        }

        [Fact]
        public void NoPackFoundIsReportedAndOpensNothing()
        {
            Found();
            var screen = _jobs.Parts.AddView("PackExtraProcessView");
            var search = (PackSearchResultViewModel)_jobs.Open<IPackSearchResultViewModel>("PackSearchResultView", new UriQuery { { "SearchFunction", PackSearchFunctionTypeEnum.PackExtraProcess.ToString() } });

            search.SearchText = "TRAY9";
            search.LocateRecordCommand.Execute(null);

            // The notice quotes the search text inside its message.
            Assert.Contains("'TRAY9' could not find any items", _jobs.Notices.Single().Content.ToString());
            Assert.Empty(screen.NavigatedTo);
            // With no results, the select command cannot run.
            Assert.False(search.SelectPackCommand.CanExecute(null));
        }

        /// <summary>
        /// The result grids of the cross-module searches (trolley reset, ad-hoc set checking): a
        /// grid pick with no row chosen does nothing.
        /// </summary>
        [Fact]
        public void AGridPickedWithNoRowChosenDoesNothing()
        {
            var trolleys = (TrolleyResetSearchViewModel)_jobs.Open<ITrolleyResetSearchViewModel>("TrolleyResetSearchView");
            var packs = _jobs.Open<IAdHocSetCheckingSearchResultViewModel>("AdHocSetCheckingSearchResultView");

            // Neither grid command can run while SelectedResult is unset.
            Assert.False(trolleys.GridSelectCommand.CanExecute(null));
            Assert.False(packs.GridSelectCommand.CanExecute(null));

            trolleys.SelectedResult = new TrolleyResetDTO { Id = Guid.NewGuid() };
            packs.SelectedResult = new PackHeaderDTO { Id = Guid.NewGuid() };
            // Setting any row is enough to enable both commands.
            Assert.True(trolleys.GridSelectCommand.CanExecute(null));
            Assert.True(packs.GridSelectCommand.CanExecute(null));
        }
    }
}
