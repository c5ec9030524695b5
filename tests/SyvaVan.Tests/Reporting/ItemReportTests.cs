using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;
using SyvaVan.Client.Modules.Reporting.ViewModels;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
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
        private readonly ReportKit _kit = new ReportKit(typeof(PackHistoryReportViewModel), typeof(PackHistoryReportFilterViewModel), typeof(MenuItemViewModel));

        public void Dispose()
        {
            _kit.Dispose();
        }

        private PackHistoryReportViewModel OpenPackHistory()
        {
            return (PackHistoryReportViewModel)_kit.Open<IPackHistoryReportViewModel, IPackHistoryReportFilterViewModel>("PackHistoryReportView", "PackHistoryReportFilterView", m => m.PackHistoryCommand);
        }

        [Fact]
        public void WithoutTheReportingLicenceTheMenuDoesNotOpenReporting()
        {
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
            Assert.Same(report.Filter, filter.Filter);
            Assert.Empty(ScreenKit.Sent<SearchReportPackHistoryRequest>());

            filter.SearchCommand.Execute(null);

            Assert.Same(report.Filter, ScreenKit.Sent<SearchReportPackHistoryRequest>().Last().EntityFilter);
            var viewer = _kit.AssertShown("PackHistoryReport", "Packs", "ReportData");
            Assert.Same(row, ((IEnumerable<ReportPackHistoryDTO>)_kit.Data(viewer, "Packs")).Single());
            Assert.Equal("Item History", ((IEnumerable<ReportCommonDataViewModel>)_kit.Data(viewer, "ReportData")).Single().ReportTitle);
        }

        [Fact]
        public void AskingForTheOriginalSearchUsesItForThatSearchOnly()
        {
            var report = OpenPackHistory();
            var filter = (PackHistoryReportFilterViewModel)_kit.Kit.Parts.Get<IPackHistoryReportFilterViewModel>();
            report.Filter.UseOriginalRequest = true;

            filter.SearchCommand.Execute(null);
            report.FilterCommand.Execute(null);
            filter.SearchCommand.Execute(null);

            Assert.Same(report.Filter, ScreenKit.Sent<SearchReportPackHistoryOrigRequest>().Single().EntityFilter);
            Assert.NotEmpty(ScreenKit.Sent<SearchReportPackHistoryRequest>());
            Assert.False(report.Filter.UseOriginalRequest);
        }
    }
}
