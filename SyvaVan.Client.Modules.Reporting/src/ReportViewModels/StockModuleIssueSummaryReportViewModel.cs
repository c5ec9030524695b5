/*
 * Produces the "Stock Issue Summary" report, following the same navigate, filter popup, search and
 * bind cycle as the other report view models. The default filter starts at today. When the user
 * has a stock area location, that location becomes the only sent-from location. When the filter
 * does not split by location, binding first stamps every result row with one shared new Guid as
 * its ToAreaLocationId. BoolOne on the shared title data then tells the report which of the two
 * modes is in use.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IStockModuleIssueSummaryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockModuleIssueSummaryReportViewModel : ReportSearchResultsViewModel<StockReportIssueSummaryFilterDTO, StockReportIssueSummaryDTO>, IStockModuleIssueSummaryReportViewModel
    {
        [ImportingConstructor]
        public StockModuleIssueSummaryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
            
        }
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            IsFocused = true;
            // Must exist before BindDataSources, which sets BoolOne and the subtitle on it.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Stock Issue Summary");
        }

        protected override void SetFilter()
        {
            Filter.IsCancelSearch = false;
            // Opens the stock-specific filter popup, passing this.Filter as the navigation
            // argument.
            this.NavigateToView("PopupRegion", "StockModuleIssueSummaryReportFilterView", null, this.Filter);
        }

        /// <summary>
        /// The default filter starts at today's date and is passed on through the callback; the
        /// start of today (DateTime.Today) is used, with no time part.
        /// </summary>
        protected override void CreateDefaultFilter(Action<StockReportIssueSummaryFilterDTO> callback)
        {
            base.CreateDefaultFilter
               (
               filter =>
               {
                   filter.DateFrom = DateTime.Today;
                   
                   callback(filter);
               });

            // This runs after base.CreateDefaultFilter returns and works on this.Filter, not on
            // the filter given to the lambda. When StockAreaLocationId is null,
            // SentFromLocationIds is left untouched.
            if (this.AuthorizationService.StockAreaLocationId != null)
            {
                // Replaces any existing list, so the stock area location becomes the only
                // sent-from location.
                this.Filter.SentFromLocationIds = new List<Guid>();
                this.Filter.SentFromLocationIds.Add(this.AuthorizationService.StockAreaLocationId.Value);
            }


        }


        protected override void DispatchSearchRequest(Action<SearchEntityResponse<StockReportIssueSummaryDTO>> callback)
        {
            // When cancelled, no request is sent and the callback never fires.
            if (!Filter.IsCancelSearch)
            {

                this.DataService.DispatchRequest
                    (new StockReportIssueSummaryRequest
                    {
                        EntityFilter = Filter
                    }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            
            // Example: three rows whose ToAreaLocationIds are A, A and B all end up with the same
            // new Guid. Any report grouping on that field then gives one group. Rows are changed
            // in place, and each bind makes a fresh Guid.
            if (Filter.SplitByLocation == false)
            {
                Guid useGuid = Guid.NewGuid();
                foreach(StockReportIssueSummaryDTO item in Results)
                {
                    item.ToAreaLocationId = useGuid;
                }
                // BoolOne is true in the unsplit case and false when split. It reaches the report
                // through the "ReportData" source.
                ReportCommonDataViewModel.BoolOne = true;

            }
            else
            {
                ReportCommonDataViewModel.BoolOne = false;
            }


            BindDataSource(reportViewer, "StockHistory", Results);

            // Unlike the despatch report, time is always treated as not linked to the date here.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo,false);
            
            List<ReportCommonDataViewModel> commonDataModel = new List<ReportCommonDataViewModel>();
            commonDataModel.Add(ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", commonDataModel);



        }

        public override string Title
        {
            get { return "Report Viewer - Stock Issue Summary"; }
        }

        public override string ReportName
        {
            get { return "StockModuleIssueSummaryReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is set after base focus handling and cleared before base lost-focus
            // handling.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
