/*
 * Tests three summary screens opened through a CrossModuleScreens harness: the production summary
 * lists, the production statistics request and its chart totals, and the theatre group list with
 * its drill-down to group items. Opening a screen is expected to fetch its data at once, so each
 * test sets the StandInServer answer before calling Open. It then checks what was sent and what
 * the view model shows. A failed refresh is checked to leave the shown collections in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.CrossModuleModule
{
    /// <summary>
    /// The production summary, the production statistics and the theatre group summary.
    /// </summary>
    public sealed class ProductionSummaryTests : IDisposable
    {
        /// <summary>
        /// The four view models these tests open, including the items view model the theatre group
        /// screen navigates to.
        /// </summary>
        private readonly CrossModuleScreens _screens = new CrossModuleScreens(
            typeof(PackLocationSummaryViewModel), typeof(ProductionStatisticsViewModel), typeof(TheatreGroupSummaryViewModel), typeof(TheatreGroupSummaryItemViewModel));

        public void Dispose()
        {
            _screens.Dispose();
        }

        [Fact]
        public void TheSummaryShowsEachCountInDisplayOrderAndAFailedRefreshKeepsThem()
        {
            // AllCounts is given with DisplayOrder 2 before 1, so the expected Washed, Packed
            // order shows that rows are sorted by DisplayOrder.
            StandInServer.SetAnswer<GetProductionSummaryRequest>(new ProductionSummaryResponse
            {
                IsSuccess = true,
                AllCounts = new List<ProductionSummaryDTO> { new ProductionSummaryDTO { DisplayOrder = 2, Description = "Packed" }, new ProductionSummaryDTO { DisplayOrder = 1, Description = "Washed" } },
                PriorityCounts = new List<ProductionSummaryDTO>(),
                NonPriorityCounts = new List<ProductionSummaryDTO> { new ProductionSummaryDTO { DisplayOrder = 1 } }
            });

            var summary = (PackLocationSummaryViewModel)_screens.Open<IProductionSummaryViewModel>("ProductionSummaryView");

            // Opening the screen sends exactly one summary request.
            Assert.Single(StandInServer.ReceivedRequests.OfType<GetProductionSummaryRequest>());
            Assert.Equal(new[] { "Washed", "Packed" }, summary.AllCounts.Select(c => c.Description));
            Assert.Empty(summary.PriorityCounts);
            Assert.Single(summary.NonPriorityCounts);

            // Keeps the shown collection so the failed refresh can be compared against the same
            // instance.
            var shown = summary.AllCounts;
            StandInServer.SetAnswer<GetProductionSummaryRequest>(new ProductionSummaryResponse { IsSuccess = false });
            summary.RefreshCommand.Execute(null);

            Assert.Equal(2, StandInServer.ReceivedRequests.OfType<GetProductionSummaryRequest>().Count());
            // The refresh is sent, making two requests, but the failed answer leaves the shown
            // collection instance in place rather than clearing or replacing it.
            Assert.Same(shown, summary.AllCounts);
        }

        [Fact]
        public void StatisticsAreAskedForWholeDays()
        {
            StandInServer.SetAnswer<GetProductionStatisticsRequest>(new ProductionStatisticsResponse
            {
                ProductionStatistics = new ProductionStatisticsDTO { PackStatistics = new List<ProductionStatisticsPackDTO>() }
            });
            var statistics = (ProductionStatisticsViewModel)_screens.Open<IProductionStatisticsViewModel>("ProductionStatisticsView");
            // The from value has a 10:00 time of day, while the to value is at midnight.
            statistics.FromDate = new DateTime(2026, 3, 3, 10, 0, 0);
            statistics.ToDate = new DateTime(2026, 3, 5);

            statistics.GetStatisticsCommand.Execute(null);

            var sent = StandInServer.ReceivedRequests.OfType<GetProductionStatisticsRequest>().Last();
            Assert.Equal(new DateTime(2026, 3, 3), sent.FromDate);
            // The from value is cut back to midnight and the to value is moved to 23:59:59 of its
            // day, so both days are covered in full.
            Assert.Equal(new DateTime(2026, 3, 5, 23, 59, 59), sent.ToDate);
            // With no pack statistics, the chart still has five entries, all zero.
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, statistics.KVPList.Select(k => k.Value));
        }

        [Fact]
        public void TheOpeningStatisticsAreForTodayAndChartedByPackKind()
        {
            StandInServer.SetAnswer<GetProductionStatisticsRequest>(new ProductionStatisticsResponse
            {
                ProductionStatistics = new ProductionStatisticsDTO
                {
                    PackStatistics = new List<ProductionStatisticsPackDTO>
                    {
                        new ProductionStatisticsPackDTO { LookupType = LookupTypeEnum.ProductionPackSetCategory, LookupName = LookupNameEnum.Tray, ProcessedCount = 4 },
                        new ProductionStatisticsPackDTO { LookupType = LookupTypeEnum.ProductionPackSetCategory, LookupName = LookupNameEnum.Tray, ProcessedCount = 2 },
                        new ProductionStatisticsPackDTO { LookupType = LookupTypeEnum.ProductionPackSetCategory, LookupName = LookupNameEnum.Soft, ProcessedCount = 1 },
                        new ProductionStatisticsPackDTO { ProcessedCount = 3 }
                    }
                }
            });

            var statistics = (ProductionStatisticsViewModel)_screens.Open<IProductionStatisticsViewModel>("ProductionStatisticsView");

            // With no dates set by the test, the request opened with starts at today's midnight.
            Assert.Equal(DateTime.Today, CrossModuleScreens.Sent<GetProductionStatisticsRequest>().FromDate);
            // Results keeps all four rows as returned, while the chart totals them.
            Assert.Equal(4, statistics.Results.Count);
            // The two Tray rows add to 4 + 2 = 6 in the first entry, Soft gives 1 in the second,
            // two entries stay at 0, and the row with no lookup type or name adds its 3 to the
            // fifth.
            Assert.Equal(new[] { 6, 1, 0, 0, 3 }, statistics.KVPList.Select(k => k.Value));
            Assert.Equal("Tray Set", statistics.KVPList[0].Key);
        }

        [Fact]
        public void TheatreGroupsAreListedByNameAndOnlyAGroupWithSSDStockOpensItsItems()
        {
            var main = new TheatreGroupSummaryDTO { Id = Guid.NewGuid(), Name = "Main", SSDLevel = 3 };
            var day = new TheatreGroupSummaryDTO { Id = Guid.NewGuid(), Name = "Day Surgery", SSDLevel = 0 };
            StandInServer.SetAnswer<GetTheatreGroupSummaryRequest>(new TheatreGroupSummaryResponse { Summary = new List<TheatreGroupSummaryDTO> { main, day } });
            // Registers the items view with the harness's own items view model, so that navigation
            // lands on an instance the test can read back through Get.
            _screens.Parts.AddView("TheatreGroupSummaryItemView", _screens.Parts.Get<ITheatreGroupSummaryItemViewModel>());

            var groups = (TheatreGroupSummaryViewModel)_screens.Open<ITheatreGroupSummaryViewModel>("TheatreGroupSummaryView");
            // The groups are listed by name, so Day Surgery comes before Main.
            Assert.Equal(new[] { "Day Surgery", "Main" }, groups.Results.Select(g => g.Name));

            groups.SelectedResult = day;
            // A group with SSDLevel 0 cannot open its items.
            Assert.False(groups.OpenItemsCommand.CanExecute(null));
            var item = new TheatreGroupSummaryItemDTO();
            StandInServer.SetAnswer<GetTheatreGroupSummaryItemRequest>(new TheatreGroupSummaryItemResponse { Entities = new List<TheatreGroupSummaryItemDTO> { item } });
            groups.SelectedResult = main;
            groups.OpenItemsCommand.Execute(null);

            // The items request filters on the id of the selected group.
            Assert.Equal(main.Id, CrossModuleScreens.Sent<GetTheatreGroupSummaryItemRequest>().EntityFilter.TheatreItemGroupId);
            var items = (TheatreGroupSummaryItemViewModel)_screens.Parts.Get<ITheatreGroupSummaryItemViewModel>();
            // The single item returned becomes the items screen's SelectedResult.
            Assert.Same(item, items.SelectedResult);
        }
    }
}
