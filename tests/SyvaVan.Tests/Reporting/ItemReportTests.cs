/*
 * Opens reporting screens through ReportKit, which composes the report, filter and menu view
 * models listed in _kit, and follows each report from menu command to filter popup to search to
 * viewer. An Open call registers the report and filter views by name and runs the menu command
 * chosen by the lambda. The filter's SearchCommand then sends a request that ScreenKit.Sent reads
 * back from StandInServer. AssertShown and Data read the report definition and data sets the
 * viewer was given. Answers are set on StandInServer before a report is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;
using SyvaVan.Client.Modules.Reporting.ViewModels;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Reporting
{
    /// <summary>
    /// A report opened from the reporting menu: the report opens its filter popup, the filter's
    /// search sends the report's search request, and the answer is bound to the report's viewer.
    /// </summary>
    public sealed class ItemReportTests : IDisposable
    {
        /// <summary>
        /// MenuItemViewModel is composed for the licence test. The other types come in report and
        /// filter pairs, one pair per report opened below.
        /// </summary>
        private readonly ReportKit _kit = new ReportKit(typeof(PackHistoryReportViewModel), typeof(PackHistoryReportFilterViewModel), typeof(MenuItemViewModel),
            typeof(SLAComplianceReportViewModel), typeof(SLAComplianceReportFilterViewModel),
            typeof(DailyProductionThroughputReportViewModel), typeof(DailyProductionThroughputReportFilterViewModel),
            typeof(LegacyTheatreReportViewModel), typeof(LegacyTheatreReportFilterViewModel));

        public void Dispose()
        {
            _kit.Dispose();
        }

        private PackHistoryReportViewModel OpenPackHistory()
        {
            // Opens Item History through the menu's PackHistoryCommand, with the report and filter
            // views registered under these names.
            return (PackHistoryReportViewModel)_kit.Open<IPackHistoryReportViewModel, IPackHistoryReportFilterViewModel>("PackHistoryReportView", "PackHistoryReportFilterView", m => m.PackHistoryCommand);
        }

        [Fact]
        public void WithoutTheReportingLicenceTheMenuDoesNotOpenReporting()
        {
            // The view is registered only to record navigations to it. Its NavigatedTo stays empty
            // because the menu refuses reporting.
            var reporting = _kit.Kit.Parts.AddView("ReportingView");

            _kit.Kit.Parts.Get<IMenuItemViewModel>().ShowReportingAreaCommand.Execute(null);

            Assert.Empty(reporting.NavigatedTo);
            Assert.Equal("Module Not Licensed", _kit.Kit.Notices.Single().Title);
            Assert.Empty(_kit.Kit.OperatorScans);
        }

        [Fact]
        public void ItemHistoryOpensItsFilterThenSearchesAndShowsTheAnswerInItsReport()
        {
            var row = new ReportPackHistoryDTO { UniqueCode = "PK1" };
            StandInServer.SetAnswer<SearchReportPackHistoryRequest>(new ReportPackHistoryResponse { Entities = new List<ReportPackHistoryDTO> { row }, TotalNumberOfRecords = 1 });
            var report = OpenPackHistory();
            var filter = (PackHistoryReportFilterViewModel)_kit.Kit.Parts.Get<IPackHistoryReportFilterViewModel>();
            // The filter popup edits the same Filter object the report holds, which is why the
            // search sends the report's filter.
            Assert.Same(report.Filter, filter.Filter);
            // Opening the report sends no search. The search waits for the filter's SearchCommand.
            Assert.Empty(ScreenKit.Sent<SearchReportPackHistoryRequest>());

            filter.SearchCommand.Execute(null);

            Assert.Same(report.Filter, ScreenKit.Sent<SearchReportPackHistoryRequest>().Last().EntityFilter);
            var viewer = _kit.AssertShown("PackHistoryReport", "Packs", "ReportData");
            Assert.Same(row, ((IEnumerable<ReportPackHistoryDTO>)_kit.Data(viewer, "Packs")).Single());
            // The ReportData set carries the title the report gives itself.
            Assert.Equal("Item History", ((IEnumerable<ReportCommonDataViewModel>)_kit.Data(viewer, "ReportData")).Single().ReportTitle);
        }

        [Fact]
        public void AskingForTheOriginalSearchUsesItForThatSearchOnly()
        {
            var report = OpenPackHistory();
            var filter = (PackHistoryReportFilterViewModel)_kit.Kit.Parts.Get<IPackHistoryReportFilterViewModel>();
            // Set before the first search, so that search is sent as
            // SearchReportPackHistoryOrigRequest.
            report.Filter.UseOriginalRequest = true;

            filter.SearchCommand.Execute(null);
            // Reopening the filter and searching again sends the ordinary request. Single below
            // shows the original request went out once, and the flag is found cleared.
            report.FilterCommand.Execute(null);
            filter.SearchCommand.Execute(null);

            Assert.Same(report.Filter, ScreenKit.Sent<SearchReportPackHistoryOrigRequest>().Single().EntityFilter);
            Assert.NotEmpty(ScreenKit.Sent<SearchReportPackHistoryRequest>());
            Assert.False(report.Filter.UseOriginalRequest);
        }

        [Fact]
        public void SLAComplianceStartsAtTheStartOfTodayAndAnEmptySearchClearsTheSummaryOfTheLastOne()
        {
            StandInServer.SetAnswer<SearchReportSLAComplianceRequest>(new ReportSLAComplianceResponse { Entities = new List<ReportSLAComplianceDTO> { new ReportSLAComplianceDTO { IsCompliant = true, SLADuration = 90 } }, TotalNumberOfRecords = 1 });
            var report = (SLAComplianceReportViewModel)_kit.Open<ISLAComplianceReportViewModel, ISLAComplianceReportFilterViewModel>("SLAComplianceReportView", "SLAComplianceReportFilterView", m => m.SLAComplianceCommand);
            var filter = (SLAComplianceReportFilterViewModel)_kit.Kit.Parts.Get<ISLAComplianceReportFilterViewModel>();

            filter.SearchCommand.Execute(null);
            // The filter starts with EndDateFrom at midnight today.
            Assert.Equal(DateTime.Today, ScreenKit.Sent<SearchReportSLAComplianceRequest>().Single().EntityFilter.EndDateFrom);
            // One row answered, so QuantityOne is 1.
            Assert.Equal(1, report.ReportCommonDataViewModel.QuantityOne);

            // The second answer has no rows. The summary must come back with QuantityOne 0 and no
            // StringOne, not keep the 1 from the first search.
            StandInServer.SetAnswer<SearchReportSLAComplianceRequest>(new ReportSLAComplianceResponse { Entities = new List<ReportSLAComplianceDTO>() });
            report.FilterCommand.Execute(null);
            filter.SearchCommand.Execute(null);

            var summary = ((IEnumerable<ReportCommonDataViewModel>)_kit.Data(_kit.AssertShown("SLAComplianceReport", "Packs", "ReportData"), "ReportData")).Single();
            Assert.Equal(0, summary.QuantityOne);
            Assert.True(string.IsNullOrEmpty(summary.StringOne));
        }

        [Fact]
        public void DailyProductionThroughputForADayWithoutProductionShowsAnEmptyReport()
        {
            StandInServer.SetAnswer<DailyProductionThrouhputRequest>(new DailyProductionThrouhputResponse { Entities = new List<ReportPackPoductionThroughputDTO>() });
            _kit.Open<IDailyProductionThroughputReportViewModel, IDailyProductionThroughputReportFilterViewModel>("DailyProductionThroughputReportView", "DailyProductionThroughputReportFilterView", m => m.DailyProductionThroughputCommand);

            ((DailyProductionThroughputReportFilterViewModel)_kit.Kit.Parts.Get<IDailyProductionThroughputReportFilterViewModel>()).SearchCommand.Execute(null);

            // The filter's default date is yesterday: DateTime.Today minus one day.
            Assert.Equal(DateTime.Today.AddDays(-1), ScreenKit.Sent<DailyProductionThrouhputRequest>().Single().EntityFilter.Date);
            var viewer = _kit.AssertShown("DailyProductionThroughputReport", "packChart", "packGrid", "ReportData");
            // An empty answer still reaches the viewer, with the chart set bound but empty.
            Assert.Empty((System.Collections.IEnumerable)_kit.Data(viewer, "packChart"));
        }

        [Fact]
        public void LegacyTheatreFilterOpensAndSearchesWhenNoDataSetIsConfigured()
        {
            // No data set connections are answered, so the filter has none to pick. The search
            // still goes out, and DataSetConnection stays null.
            StandInServer.SetAnswer<GetAllDataSetConnectionRequest>(new DataSetConnectionListResponse { Entities = new List<ForeignKeyItem>() });
            StandInServer.SetAnswer<GetInstrumentPackItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            StandInServer.SetAnswer<SearchReportLegacyTheatreRequest>(new ReportLegacyTheatreResponse { Entities = new List<ReportLegacyTheatreDTO>() });
            var report = (LegacyTheatreReportViewModel)_kit.Open<ILegacyTheatreReportViewModel, ILegacyTheatreReportFilterViewModel>("LegacyTheatreReportView", "LegacyTheatreReportFilterView", m => ((ReportingViewModel)m).LegacyTheatreReportCommand);
            var filter = (LegacyTheatreReportFilterViewModel)_kit.Kit.Parts.Get<ILegacyTheatreReportFilterViewModel>();
            Assert.Same(report.Filter, filter.Filter);

            filter.SearchCommand.Execute(null);

            Assert.Same(report.Filter, ScreenKit.Sent<SearchReportLegacyTheatreRequest>().Single().EntityFilter);
            Assert.Null(report.Filter.DataSetConnection);
        }
    }
}
