using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// The result grids of the cross-module searches: what a grid pick does with no row chosen, and
    /// what a later page holding one pack does.
    /// </summary>
    public sealed class ResultGridsTests : IDisposable
    {
        private static readonly Type PrioritySearch = typeof(IPackPrioritySearchResultViewModel).Assembly.GetType("SyvaVan.Client.Modules.CrossModule.ViewModels.PackPrioritySearchResultViewModel");

        private static readonly Type SetCheckingSearch = typeof(IAdHocSetCheckingSearchResultViewModel).Assembly.GetType("SyvaVan.Client.Modules.CrossModule.ViewModels.AdHocSetCheckingSearchResultViewModel");

        private readonly CrossModuleJobs _jobs = new CrossModuleJobs(PrioritySearch, SetCheckingSearch, typeof(TrolleyResetSearchViewModel));

        public void Dispose()
        {
            _jobs.Dispose();
        }

        [Fact]
        public void AGridPickedWithNoRowChosenDoesNothing()
        {
            var trolleys = (TrolleyResetSearchViewModel)_jobs.Open<ITrolleyResetSearchViewModel>("TrolleyResetSearchView");
            var packs = _jobs.Open<IAdHocSetCheckingSearchResultViewModel>("AdHocSetCheckingSearchResultView");

            Assert.False(trolleys.GridSelectCommand.CanExecute(null));
            Assert.False(packs.GridSelectCommand.CanExecute(null));

            trolleys.SelectedResult = new TrolleyResetDTO { Id = Guid.NewGuid() };
            packs.SelectedResult = new PackHeaderDTO { Id = Guid.NewGuid() };
            Assert.True(trolleys.GridSelectCommand.CanExecute(null));
            Assert.True(packs.GridSelectCommand.CanExecute(null));
        }

        [Fact]
        public void ALaterPageWithOnePackWaitsForThePriorityToBeChosen()
        {
            var add = _jobs.Parts.AddView("PackPriorityAddView");
            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { new PackHeaderDTO { Id = Guid.NewGuid() }, new PackHeaderDTO { Id = Guid.NewGuid() } }, TotalNumberOfRecords = 3 });
            var search = _jobs.Open<IPackPrioritySearchResultViewModel>("PackPrioritySearchResultView", new UriQuery { { "PriorityType", "Temporary" } });
            PrioritySearch.GetProperty("SearchText").SetValue(search, "TRAY");
            ((ICommand)PrioritySearch.GetProperty("LocateRecordCommand").GetValue(search)).Execute(null);

            StandInServer.SetAnswer<SearchPackRequest>(new PackSearchResponse { Entities = new List<PackHeaderDTO> { new PackHeaderDTO { Id = Guid.NewGuid() } }, TotalNumberOfRecords = 3 });
            search.Filter.PageNumber = 2;
            search.SearchCommand.Execute(null);

            Assert.Single(search.Results);
            Assert.Null(search.SelectedResult);
            Assert.Empty(add.NavigatedTo);
            Assert.Contains(search, _jobs.Parts.ViewsIn("PopupRegion"));
        }
    }
}
