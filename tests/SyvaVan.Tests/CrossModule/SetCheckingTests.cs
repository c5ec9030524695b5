using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// Ad-hoc set checking: the search for the pack to check. The check itself
    /// (AdHocSetCheckViewModel) shows the pack's images as WPF ImageSources, so it does not run
    /// here.
    /// </summary>
    public sealed class SetCheckingTests : IDisposable
    {
        private static readonly Type Search = typeof(IAdHocSetCheckingSearchResultViewModel).Assembly.GetType("SyvaVan.Client.Modules.CrossModule.ViewModels.AdHocSetCheckingSearchResultViewModel");

        private readonly CrossModuleScreens _screens = new CrossModuleScreens(Search);

        public void Dispose()
        {
            _screens.Dispose();
        }

        private void Found(params PackHeaderDTO[] packs)
        {
            StandInServer.SetAnswer<SearchSetCheckingPackRequest>(new PackSearchResponse { Entities = packs.ToList() });
        }

        [Fact]
        public void TheOnePackFoundOpensForChecking()
        {
            var pack = new PackHeaderDTO { Id = Guid.NewGuid(), UniqueCode = "TRAY0001" };
            Found(pack);
            var check = _screens.Parts.AddView("AdHocSetCheckView");
            var search = _screens.Open<IAdHocSetCheckingSearchResultViewModel>("AdHocSetCheckingSearchResultView");

            search.SearchText = "TRAY0001";
            search.LocateRecordCommand.Execute(null);

            var filter = CrossModuleScreens.Sent<SearchSetCheckingPackRequest>().EntityFilter;
            Assert.Equal("TRAY0001", filter.QuickFind);
            Assert.False(filter.SearchAllSites);
            Assert.Equal(pack.Id.ToString(), check.NavigatedTo.Single().Parameters["id"]);
            Assert.DoesNotContain(search, _screens.Parts.ViewsIn("PopupRegion"));
        }

        [Fact]
        public void AChangedFilterAloneSearchesAndSeveralPacksWaitForAChoice()
        {
            Found(new PackHeaderDTO { Id = Guid.NewGuid() }, new PackHeaderDTO { Id = Guid.NewGuid() });
            var check = _screens.Parts.AddView("AdHocSetCheckView");
            var search = _screens.Open<IAdHocSetCheckingSearchResultViewModel>("AdHocSetCheckingSearchResultView");
            Assert.False(search.LocateRecordCommand.CanExecute(null));

            search.SearchAllSites = true;
            search.LocateRecordCommand.Execute(null);

            Assert.True(CrossModuleScreens.Sent<SearchSetCheckingPackRequest>().EntityFilter.SearchAllSites);
            Assert.Empty(check.NavigatedTo);
            Assert.False(search.AdHocSetCheckCommand.CanExecute(null));

            search.SelectedResult = search.Results[1];
            search.AdHocSetCheckCommand.Execute(null);
            Assert.Equal(search.Results[1].Id.ToString(), check.NavigatedTo.Single().Parameters["id"]);
        }

        [Fact]
        public void NoPackFoundIsReported()
        {
            Found();
            var search = _screens.Open<IAdHocSetCheckingSearchResultViewModel>("AdHocSetCheckingSearchResultView");
            search.SearchText = "NONE";

            search.LocateRecordCommand.Execute(null);

            Assert.Contains("'NONE'", (string)_screens.Notices.Single().Content);
        }
    }
}
