/*
 * Runs reports through ReportKit that leave the plain open-filter-search path. Some have settings
 * put in with Kit.Settings before opening, some popups are opened through Kit.Open with
 * handed-over data or a query string, one menu command searches at once, and some filters take
 * their picks from StandInServer's answers. A test sets its answers first, opens the report, then
 * acts on the filter or leaves it. It then checks the requests StandInServer recorded through
 * ScreenKit.Sent and what the viewer was given through AssertShown and Data. Viewers.Made shows
 * whether any viewer was built at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Reporting.WinForms;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;
using SyvaVan.Client.Modules.Reporting.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Tests.Transfer;
using SyvaVanServer;
using Xunit;

namespace SyvaVan.Tests.Reporting
{
    /// <summary>
    /// The reports whose path differs from the plain one: a parameter read from the settings, one
    /// view serving two definitions by the name it is opened with, a filter popup left without
    /// searching, reports over the data another module hands over (one searching at once), a
    /// stock report, a filter whose picks belong to the data source chosen, and a theatre filter
    /// limited to the workstation's report group.
    /// </summary>
    public sealed class ModuleReportTests : IDisposable
    {
        /// <summary>
        /// BarcodeService is composed next to the two barcode book reports, whose barcode images
        /// are checked as not empty below.
        /// </summary>
        private readonly ReportKit _kit = new ReportKit(
            typeof(DespatchIssueReportViewModel), typeof(DespatchIssueReportFilterViewModel),
            typeof(WashAreaReturnsByLocationReportViewModel), typeof(WashAreaReturnsPackReportFilterViewModel),
            typeof(BarcodeBookReportViewModel), typeof(PackBarcodeReportViewModel), typeof(BarcodeService),
            typeof(StockModuleStockCostReportViewModel), typeof(StockModuleStockCostReportFilterViewModel),
            typeof(DailyMachineReportViewModel), typeof(IAPTyphoonPackingReportViewModel), typeof(IAPTyphoonPackingReportFilterViewModel),
            typeof(PackVersionHistoryReportViewModel),
            typeof(LegacyAuditReportViewModel), typeof(LegacyAuditReportFilterViewModel),
            typeof(TheatreImplantReportViewModel), typeof(TheatreImplantReportFilterViewModel));

        public void Dispose()
        {
            _kit.Dispose();
        }

        [Fact]
        public void DespatchIssuesAndBillingsHandsItsReportTheCurrencyCultureOfTheSettings()
        {
            // CurrencyCulture is a system setting. The report passes it on as its culture
            // parameter (last assertion).
            _kit.Kit.Settings(system: new Dictionary<SystemSettingEnum, string> { { SystemSettingEnum.CurrencyCulture, "en-GB" } });
            var row = new ReportDespatchIssueDTO();
            StandInServer.SetAnswer<SearchReportDespatchIssueRequest>(new ReportDespatchIssueResponse { Entities = new List<ReportDespatchIssueDTO> { row }, TotalNumberOfRecords = 1 });
            var report = (DespatchIssueReportViewModel)_kit.Open<IDespatchIssueReportViewModel, IDespatchIssueReportFilterViewModel>("DespatchIssueReportView", "DespatchIssueReportFilterView", m => m.DespatchPackInvoiceCommand);

            ((DespatchIssueReportFilterViewModel)_kit.Kit.Parts.Get<IDespatchIssueReportFilterViewModel>()).SearchCommand.Execute(null);

            // Last takes the most recent despatch search recorded.
            Assert.Same(report.Filter, ScreenKit.Sent<SearchReportDespatchIssueRequest>().Last().EntityFilter);
            var viewer = _kit.AssertShown("DespatchIssueReport", "Packs", "ReportData");
            Assert.Same(row, ((IEnumerable<ReportDespatchIssueDTO>)_kit.Data(viewer, "Packs")).Single());
            // The parameter holds exactly one value, the en-GB set above.
            Assert.Equal(new[] { "en-GB" }, viewer.LocalReport.GetParameters().Single(p => p.Name == "culture").Values);
        }

        [Fact]
        public void ReturnsByLocationShowsTheGroupedDefinitionWhenOpenedAsTheSummary()
        {
            StandInServer.SetAnswer<SearchReportWashAreaReturnsPackRequest>(new ReportWashAreaReturnsPackResponse { Entities = new List<ReportWashAreaReturnsPackDTO>() });
            // Opened through WashAreaReturnsByLocationGroupedCommand, so this view model shows the
            // grouped definition and the summary title.
            var report = _kit.Open<IWashAreaReturnsByLocationReportViewModel, IWashAreaReturnsPackReportFilterViewModel>("WashAreaReturnsByLocationReportView", "WashAreaReturnsPackReportFilterView", m => m.WashAreaReturnsByLocationGroupedCommand);

            ((WashAreaReturnsPackReportFilterViewModel)_kit.Kit.Parts.Get<IWashAreaReturnsPackReportFilterViewModel>()).SearchCommand.Execute(null);

            // One search only.
            Assert.Single(ScreenKit.Sent<SearchReportWashAreaReturnsPackRequest>());
            var viewer = _kit.AssertShown("WashAreaReturnsByLocationGroupedReport", "Packs", "ReportData");
            Assert.Equal("Wash Area - Department Return Items By Location Summary", ((IEnumerable<ReportCommonDataViewModel>)_kit.Data(viewer, "ReportData")).Single().ReportTitle);
        }

        [Fact]
        public void LeavingTheFilterWithoutSearchingSendsNoSearchAndShowsNoReport()
        {
            // The filter is left through ReportGoBackCommand. No search request is recorded, and
            // Viewers.Made stays empty.
            _kit.Open<IDespatchIssueReportViewModel, IDespatchIssueReportFilterViewModel>("DespatchIssueReportView", "DespatchIssueReportFilterView", m => m.DespatchPackInvoiceCommand);

            ((DespatchIssueReportFilterViewModel)_kit.Kit.Parts.Get<IDespatchIssueReportFilterViewModel>()).ReportGoBackCommand.Execute(null);

            Assert.Empty(ScreenKit.Sent<SearchReportDespatchIssueRequest>());
            Assert.Empty(_kit.Viewers.Made);
        }

        [Fact]
        public void TyphoonPackingHistoryIsSearchedWithItsOwnFilterWhoseSavedFiltersAreItsOwn()
        {
            StandInServer.SetAnswer<SearchReportIAPTyphoonPackingViewRequest>(new ReportIAPTyphoonPackingResponse { Entities = new List<ReportIAPTyphoonPackingDTO>() });
            var report = (IAPTyphoonPackingReportViewModel)_kit.Open<IIAPTyphoonPackingReportViewModel, IIAPTyphoonPackingReportFilterViewModel>("IAPTyphoonPackingReportView", "IAPTyphoonPackingReportFilterView", m => m.TyphoonPackingCommand);
            var filter = (IAPTyphoonPackingReportFilterViewModel)_kit.Kit.Parts.Get<IIAPTyphoonPackingReportFilterViewModel>();

            // Loading saved filters asks for those of ReportFilterNameEnum.IAPTyphoonPacking, as
            // checked below.
            filter.LoadFilterParametersCommand.Execute(null);
            filter.SearchCommand.Execute(null);

            Assert.Equal(ReportFilterNameEnum.IAPTyphoonPacking, ScreenKit.Sent<GetAllReportFilterByReportRequest>().Single().ReportFilterName);
            Assert.Same(report.Filter, ScreenKit.Sent<SearchReportIAPTyphoonPackingViewRequest>().Single().EntityFilter);
            _kit.AssertShown("IAPTyphoonPackingReport", "Packs", "ReportData");
        }

        [Fact]
        public void BarcodeBookShowsTheBarcodesAnotherModuleHandsOverInTheOrderAsked()
        {
            _kit.Kit.Settings(new Dictionary<SettingEnum, object> { { SettingEnum.Roams_BarcodeStyle, "Barcode" } });
            // Codes B2 then A1 with descriptions A then B. Ordering by Code shows A1, B2, while
            // ordering by description would show B2 first, so the result below tells the two
            // apart.
            var book = new ReportBarcodeBookDTO
            {
                ReportTitle = "Despatch Store Location",
                OrderBy = "Code",
                Barcodes = new List<ReportBarcodeDTO> { new ReportBarcodeDTO { Code = "B2", Description = "A" }, new ReportBarcodeDTO { Code = "A1", Description = "B" } }
            };

            // Opened with the book as navigation data. No filter popup is involved.
            _kit.Kit.Open<IBarcodeBookReportViewModel>("PopupRegion", "BarcodeBookReportView", book);

            var viewer = _kit.AssertShown("BarcodeBook", "Barcodes", "ReportData");
            var barcodes = ((IEnumerable<ReportBarcodeDTO>)_kit.Data(viewer, "Barcodes")).ToList();
            Assert.Equal(new[] { "A1", "B2" }, barcodes.Select(b => b.Code));
            Assert.All(barcodes, b => Assert.NotEmpty(b.BarcodeImage));
            // The title is the handed-over ReportTitle followed by " Barcode Book".
            Assert.Equal("Despatch Store Location Barcode Book", ((IEnumerable<ReportCommonDataViewModel>)_kit.Data(viewer, "ReportData")).Single().ReportTitle);
        }

        [Fact]
        public void GiaiBarcodeBookSearchesAtOnceForThePacksOfTheInventoryFilterWithAGiai()
        {
            _kit.Kit.Settings(new Dictionary<SettingEnum, object> { { SettingEnum.EntityBarcodeStyle, "LinearBarcode" } });
            var pack = new ReportPackBarcodeDTO { UniqueCode = "PK1", UserCode = "U1", GIAI = "8004123" };
            StandInServer.SetAnswer<SearchReportPackBarcodeRequest>(new ReportPackBarcodeResponse { Entities = new List<ReportPackBarcodeDTO> { pack } });
            var inventoryFilter = new SyvaVan.Common.TransferObjects.Inventory.PackFilterDTO();

            // The query asks for GIAI barcodes without grouped items. The search goes out at once,
            // with the handed inventory filter placed inside the report's filter.
            _kit.Kit.Open<IPackBarcodeReportViewModel>("PopupRegion", "PackBarcodeReportView", inventoryFilter, "?BarcodeType=GIAI&GroupItems=False");

            var search = ScreenKit.Sent<SearchReportPackBarcodeRequest>().Single();
            Assert.Same(inventoryFilter, search.EntityFilter.PackFilter);
            // The inventory filter passed in is changed in place to require a GIAI code.
            Assert.True(inventoryFilter.GIAICodeMustExist);
            var viewer = _kit.AssertShown("PackBarcodeBook", "Packs", "ReportData");
            Assert.Same(pack, ((IEnumerable<ReportPackBarcodeDTO>)_kit.Data(viewer, "Packs")).Single());
            // The pack's UniqueCode is replaced by its GIAI, so PK1 becomes 8004123 before the
            // barcode image is made.
            Assert.Equal("8004123", pack.UniqueCode);
            Assert.NotEmpty(pack.BarcodeImage);
            Assert.Equal("Item Barcode Book By GIAI code", ((IEnumerable<ReportCommonDataViewModel>)_kit.Data(viewer, "ReportData")).Single().ReportTitle);
        }

        [Fact]
        public void TheAutoclavesDailyMachineReportSearchesTheAutoclavesAtOnceAndShowsOneRowAnItem()
        {
            // One machine cycle with two content entries.
            var cycle = new ReportDailyMachineDTO { MachineName = "AC1", ContentList = new List<ReportDailyMachineContentDTO> { new ReportDailyMachineContentDTO(), new ReportDailyMachineContentDTO() } };
            StandInServer.SetAnswer<SearchReportDailyMachineRequest>(new ReportDailyMachineResponse { Entities = new List<ReportDailyMachineDTO> { cycle } });

            _kit.Kit.Parts.AddView("DailyMachineReportView", _kit.Kit.Parts.Get<IDailyMachineReportViewModel>());

            // The menu command searches at once with MachineType Autoclave, without opening a
            // filter.
            _kit.Menu.AutoclaveDailyMachineCommand.Execute(null);

            Assert.Equal(TrackedEntityTypeEnum.Autoclave, ScreenKit.Sent<SearchReportDailyMachineRequest>().Single().EntityFilter.MachineType);
            var viewer = _kit.AssertShown("DailyMachineReport", "Machines", "ReportData");
            // Two rows for one cycle, so the Machines set holds one row per content entry.
            Assert.Equal(2, ((System.Collections.IEnumerable)_kit.Data(viewer, "Machines")).Cast<object>().Count());
            Assert.Equal("Daily Report for Autoclaves", ((IEnumerable<ReportCommonDataViewModel>)_kit.Data(viewer, "ReportData")).Single().ReportTitle);
        }

        [Fact]
        public void StockCostReportFromTheStockModuleSearchesThroughItsFilterPopup()
        {
            StandInServer.SetAnswer<StockReportStockCostRequest>(new SyvaVan.Common.Responses.Stock.StockReportStockCostResponse { Entities = new List<SyvaVan.Common.TransferObjects.Stock.StockReportStockCostDTO>() });
            // Registered before opening, so the filter view the report navigates to is backed by
            // this model.
            _kit.Kit.Parts.AddView("StockModuleStockCostReportFilterView", _kit.Kit.Parts.Get<IStockModuleStockCostReportFilterViewModel>());
            var report = (StockModuleStockCostReportViewModel)_kit.Kit.Open<IStockModuleStockCostReportViewModel>("PopupRegion", "StockModuleStockCostReportView");
            var filter = _kit.Kit.Parts.Get<IStockModuleStockCostReportFilterViewModel>();
            Assert.Same(report.Filter, filter.Filter);

            filter.SearchCommand.Execute(null);

            Assert.Same(report.Filter, ScreenKit.Sent<StockReportStockCostRequest>().Single().EntityFilter);
            _kit.AssertShown("StockModuleCostReport", "Stock", "ReportData");
        }

        [Fact]
        public void AnItemsVersionHistoryFromInventorySearchesAtOnceForEveryVersionOfThatItem()
        {
            var packId = Guid.NewGuid();
            var version = new ReportPackVersionHistoryDTO { UniqueCode = "PK1", VersionNumber = 1, Date = DateTime.Today.AddYears(-1) };
            StandInServer.SetAnswer<SearchReportPackVersionHistoryRequest>(new ReportPackVersionHistoryResponse { Entities = new List<ReportPackVersionHistoryDTO> { version } });

            // The pack id comes only from the query string. No filter object is handed over.
            _kit.Kit.Open<IPackVersionHistoryReportViewModel>("PopupRegion", "PackVersionHistoryReportView", null, "?id=" + packId);

            var search = ScreenKit.Sent<SearchReportPackVersionHistoryRequest>().Single();
            Assert.Equal(packId, search.EntityFilter.PackId);
            // DateFrom stays null, so the search is not bounded by date. The version answered is
            // dated a year back.
            Assert.Null(search.EntityFilter.DateFrom);
            var viewer = _kit.AssertShown("PackVersionHistoryReport", "Contents", "Versions", "ReportData");
            Assert.Same(version, ((IEnumerable<ReportPackVersionHistoryDTO>)_kit.Data(viewer, "Versions")).Single());
        }

        [Fact]
        public void LegacyAuditDropsThePositionsPickedForASourceWhenAnotherSourceIsChosen()
        {
            var main = new ForeignKeyItem { Id = Guid.NewGuid(), Description = "Main" };
            var archive = new ForeignKeyItem { Id = Guid.NewGuid(), Description = "Archive" };
            // Two connections are answered, Main first and Archive second.
            StandInServer.SetAnswer<GetAllDataSetConnectionRequest>(new DataSetConnectionListResponse { Entities = new List<ForeignKeyItem> { main, archive } });
            StandInServer.SetAnswer<GetAllLegacyPositionsRequest>(new LegacyPositionListResponse { Entities = new List<string> { "Bay 1" } });
            StandInServer.SetAnswer<GetAllLegacyMachinesRequest>(new LegacyMachineListResponse { Entities = new List<int> { 3 } });
            StandInServer.SetAnswer<GetInstrumentPackItemTypeLookupListRequest>(new LookupListResponse { Entities = new List<LookupHeaderDTO>() });
            _kit.Open<ILegacyAuditReportViewModel, ILegacyAuditReportFilterViewModel>("LegacyAuditReportView", "LegacyAuditReportFilterView", m => m.LegacyAuditReportCommand);
            var filter = (LegacyAuditReportFilterViewModel)_kit.Kit.Parts.Get<ILegacyAuditReportFilterViewModel>();
            // The filter starts on Archive, the second connection answered.
            Assert.Equal(archive.Id, filter.DataSetConnection);
            ((InteractionRequest<Confirmation>)filter.SelectedItemRequest).Raised += (s, e) =>
            {
                // Picks Bay 1 in the selection popup and confirms it.
                var pick = (Confirmation)e.Context;
                ((List<SelectedItemViewModel>)pick.Content).Single(i => i.Description == "Bay 1").IsSelected = true;
                pick.Confirmed = true;
                // The callback hands the confirmed pick back to the filter.
                e.Callback();
            };
            filter.SelectPositionCommand.Execute(null);
            Assert.True(filter.IsPositionSelected);

            // Choosing Main drops the positions picked under Archive. The search sends null
            // Positions, and IsPositionSelected turns false.
            filter.DataSetConnection = main.Id;
            filter.SearchCommand.Execute(null);

            var searched = ScreenKit.Sent<SearchReportLegacyAuditRequest>().Single().EntityFilter;
            Assert.Equal(main.Id, searched.DataSetConnection);
            Assert.Null(searched.Positions);
            Assert.False(filter.IsPositionSelected);
        }

        [Fact]
        public void TheatreImplantsOfAReportGroupWorkstationAreNotSearchedBeforeTheGroupsTheatresHaveArrived()
        {
            // The workstation belongs to a theatre report group, so the filter depends on that
            // group's theatres.
            _kit.Kit.Parts.Authorization.WorkstationTheatreReportGroupId = Guid.NewGuid();
            StandInServer.SetAnswer<GetTheatreGroupListRequest>(new TheatreGroupListResponse { Entities = new List<ForeignKeyItem>() });
            // The theatre list request fails with a business exception, so the group's theatres
            // never arrive.
            StandInServer.SetAnswer<GetTheatreListRequest>(Agatha.Common.ExceptionType.Business, new Agatha.Common.ExceptionInfo { Message = "not yet", Type = "X" });
            StandInServer.SetAnswer<GetAllOperatorsFromTableRequest>(new OperatorListResponse { Entities = new List<ForeignKeyItem>() });
            _kit.Open<ITheatreImplantReportViewModel, ITheatreImplantReportFilterViewModel>("TheatreImplantReportView", "TheatreImplantReportFilterView", m => ((ReportingViewModel)m).TheatreImplantReportCommand);
            var filter = (TheatreImplantReportFilterViewModel)_kit.Kit.Parts.Get<ITheatreImplantReportFilterViewModel>();

            // With the theatres missing, the search sends no request and no viewer is made.
            filter.SearchCommand.Execute(null);

            Assert.Empty(ScreenKit.Sent<SearchReportTheatreImplantRequest>());
            Assert.Empty(_kit.Viewers.Made);
        }
    }
}
