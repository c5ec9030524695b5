/*
 * Runs a washer content history report. The default filter starts at today and is limited to the
 * user's default site, a filter popup is opened, and a search request is sent only if that search
 * was not cancelled. The results are then bound to a ReportViewer, sorted, together with one
 * summary row of quantity totals. ReportCommonDataViewModel is created when the view is navigated
 * to and is read without a null check in BindDataSources, so navigation has to happen before
 * binding. A private enum sets the column order and headers for the export, and any column name it
 * lacks falls back to the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Requests;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using Microsoft.Reporting.WinForms;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IWashAreaContentReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WashAreaContentReportViewModel : ReportSearchResultsViewModel<ReportWashAreaContentFilterDTO, ReportWashAreaContentDTO>, IWashAreaContentReportViewModel
    {
        /// <summary>
        /// The order of the members is the export column order, because ExportColumnOrder returns
        /// each member's underlying value: WasherName is 0 and Notes is 14. Reordering the members
        /// reorders the exported columns.
        /// </summary>
        private enum ExportColumnEnum
        {
            WasherName,
            WasherCycle,
            Date,
            OperatorName,
            ItemType,
            UniqueCode,
            UserCode,
            GIAI,
            Description,
            LotNumber,
            LoadStatus,
            ResultText,
            Quantity,
            ItemQty,
            Notes
        }

        [ImportingConstructor]
        public WashAreaContentReportViewModel(IAuthorizationService ass)
            : base(ass)
        { }

        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum column;

            // This overload of TryParse is case-sensitive, so "LotNumber" gives 9 but "lotnumber"
            // goes to the base class. A numeric string such as "3" also parses and returns 3.
            if(Enum.TryParse<ExportColumnEnum>(columnName, out column))
            {
                return (int)column;
            }

            return base.ExportColumnOrder(columnName);
        }

        protected override string GetReportName()
        {
            // The title exists only after OnNavigatedToView; before that, this fixed name is
            // returned.
            if(ReportCommonDataViewModel != null)
                return ReportCommonDataViewModel.ReportTitle;

            return "Washer Content History";
        }

        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum column;
            if (Enum.TryParse<ExportColumnEnum>(columnName, out column))
            {
                // Every enum member has a case here, so the base header is used only for names
                // that don't parse or that parse to an undefined number.
                switch (column)
                {
                    case ExportColumnEnum.Date:
                        return "DATE RAISED";
                    case ExportColumnEnum.WasherName:
                        return "NAME";
                    case ExportColumnEnum.WasherCycle:
                        return "CYCLE";
                    case ExportColumnEnum.LoadStatus:
                        return "STATUS";
                    case ExportColumnEnum.ResultText:
                        return "RESULT";
                    case ExportColumnEnum.OperatorName:
                        return "OPERATOR";
                    case ExportColumnEnum.ItemType:
                        return "TYPE";
                    case ExportColumnEnum.UniqueCode:
                        return "ITEM CODE";
                    case ExportColumnEnum.UserCode:
                        return "ITEM USER CODE";
                    case ExportColumnEnum.GIAI:
                        return "ITEM GIAI";
                    case ExportColumnEnum.Description:
                        return "ITEM DESCRIPTION";
                    case ExportColumnEnum.Quantity:
                        return "QUANTITY";
                    case ExportColumnEnum.ItemQty:
                        return "CONTENT QUANTITY";
                    case ExportColumnEnum.LotNumber:
                        return "LOT";               
                    case ExportColumnEnum.Notes:
                        return "NOTES";                    
                }
            }
            return base.ExportColumnHeader(columnName);
        }

        protected override ObservableCollection<ReportWashAreaContentDTO> GetResultData()
        {
            // Rows are grouped by washer and cycle, with Type in descending order inside each
            // cycle. OrderBy is a stable sort, so rows that tie on every key keep their order in
            // Results.
            return new ObservableCollection<ReportWashAreaContentDTO>(
                                    Results.OrderBy(x => x.WasherName)
                                            .ThenBy(x => x.WasherCycle)
                                            .ThenByDescending(x => x.Type)
                                            .ThenBy(x => x.Description)
                                            .ThenBy(x => x.LotNumber)
                                            .ThenBy(x => x.Date));
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The title is set after the base call and must exist before GetReportName or
            // BindDataSources reads it.
            base.OnNavigatedToView(navigationContext, callback);

            ReportCommonDataViewModel = new ReportCommonDataViewModel("Wash Area - Washer Content History");
        }

        protected override void SetFilter()
        {
            // The flag is cleared before the popup opens, so DispatchSearchRequest skips the
            // search only if the flag is set again after this point.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "WashAreaContentReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportWashAreaContentFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // The default start date is the start of the day the filter is created, with no
                // time of day.
                filter.DateFrom = DateTime.Today;
                callback.Invoke(filter);
            });
            
            // This runs after the base call returns and replaces any site list on Filter with a
            // new list that holds only the user's default site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportWashAreaContentDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is never invoked.
            if(!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportWashAreaContentRequest, ReportWashAreaContentResponse>(
                    new SearchReportWashAreaContentRequest
                    {
                        EntityFilter = Filter
                    }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The keys match GetResultData, so the printed report and the result data share one
            // order.
            var dataText = Results.OrderBy(x => x.WasherName)
                                    .ThenBy(x => x.WasherCycle)
                                    .ThenByDescending(x => x.Type)
                                    .ThenBy(x => x.Description)
                                    .ThenBy(x => x.LotNumber)
                                    .ThenBy(x => x.Date).ToList();

            BindDataSource(reportViewer, "Contents", dataText);

            // With no load filter, the totals are net: the quantities of load rows minus those of
            // cancel rows. For example, loads of 5 and 3 with a cancel of 2 give QuantityOne = 6.
            // A row with neither flag adds nothing, and a row with both flags is added and
            // subtracted.
            if (Filter.IsLoad == null)
            {
                ReportCommonDataViewModel.QuantityOne = Results.Where(r => r.IsLoad).Sum(r => r.Quantity) - Results.Where(r => r.IsCancel).Sum(r => r.Quantity);
                ReportCommonDataViewModel.QuantityTwo = Results.Where(r => r.IsLoad).Sum(r => r.ItemQty) - Results.Where(r => r.IsCancel).Sum(r => r.ItemQty);
            }
            else
            {
                // With a load filter, the totals are plain sums over every returned row.
                ReportCommonDataViewModel.QuantityOne = Results.Sum(r => r.Quantity);
                ReportCommonDataViewModel.QuantityTwo = Results.Sum(r => r.ItemQty);
            }

            // The last argument is a fixed false here, not a value taken from the filter.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);


            // The summary object is bound as a one-element list under the "ReportData" source
            // name.
            var reportData = new List<ReportCommonDataViewModel>();
            reportData.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", reportData);
        }

        public override string Title
        {
            get { return "Report Viewer - Wash Area - Washer Content History Report"; }
        }

        public override string ReportName
        {
            get { return "WashAreaContentReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// The base focus handling runs before the view is shown; on focus loss the order is
        /// reversed.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
