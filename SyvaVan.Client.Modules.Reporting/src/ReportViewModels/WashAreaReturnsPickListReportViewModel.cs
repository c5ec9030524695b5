/*
 * Produces the wash-area pick-list report: it seeds a default filter, opens a filter popup, sends
 * the search request and binds the results and a one-row header record to a WinForms ReportViewer.
 * The search step is skipped whenever the filter's IsCancelSearch flag is set. The header's title
 * depends on which of the filter's return-source flags is set. On-screen visibility follows view
 * focus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Client.Infrastructure.Services;


namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// A view model for the <see cref="IWashAreaReturnsPickListReportViewModel"/> reporting view.
    /// </summary>
    [Export(typeof(IWashAreaReturnsPickListReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WashAreaReturnsPickListReportViewModel : ReportSearchResultsViewModel<ReportWashAreaReturnsPickListFilterDTO, ReportWashAreaReturnsPickListDTO>, IWashAreaReturnsPickListReportViewModel
    {

        #region Constructor

        [ImportingConstructor]
        public WashAreaReturnsPickListReportViewModel(IAuthorizationService ass)
                                : base(ass)
        {
        }
        
        #endregion

        #region Overrides

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // A new header model is created on every navigation. Its initial title is later
            // replaced in BindDataSources by one of three source-specific titles.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Wash Area - Pick List");
        }


        protected override void SetFilter()
        {
            // Clears any cancel flag left over from an earlier popup so the next search is not
            // suppressed. The popup gets this same Filter instance, so changes made there reach
            // DispatchSearchRequest.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "WashAreaReturnsPickListReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportWashAreaReturnsPickListFilterDTO> callback)
        {


            base.CreateDefaultFilter(filter =>
            {
                // These defaults select "received in returns" as the source, with the transfer and
                // washer options switched off.
                filter.SeparatorChar = '-';
                filter.IsReceivedInReturn = true;
                filter.IsReturnedFromTransferLoc = false;
                filter.IsLoadedIntoWasher = false;
                // DateFrom defaults to the start of today, and DateTo is left as the base
                // sets it.
                filter.DateFrom = DateTime.Today;
                // The caller's callback runs only after the defaults above have been applied.
                callback(filter);
            });

            // This runs after the base call returns, outside the callback. It replaces any
            // existing site list with one holding only the user's default site.
            Filter.ProcessingSiteIds = new List<Guid> { AuthorizationService.DefaultSiteLocationId };
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportWashAreaReturnsPickListDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is never invoked.
            if (this.Filter.IsCancelSearch == false)
            {
                DataService.DispatchRequest<SearchReportWashAreaReturnsPickListRequest, ReportWashAreaReturnsPickListResponse>(new SearchReportWashAreaReturnsPickListRequest { EntityFilter = this.Filter },
                                       callback);
            }


        }

        public override void BindDataSources(ReportViewer reportViewer)
        {

            BindDataSource(reportViewer, "Packs", Results);
            // This is assigned rather than appended, so rebinding never stacks the suffix. For
            // example, a consolidated search shows "Description (consolidated results)".
            ReportCommonDataViewModel.StringOne = "Description";

            if (Filter.IsConsolidated)
            {
                ReportCommonDataViewModel.StringOne += " (consolidated results)";
            }


            // Received-in-returns takes precedence over transfers. If neither flag is set, the
            // washer title is used even when IsLoadedIntoWasher is false.
            if (Filter.IsReceivedInReturn)
            {
                ReportCommonDataViewModel.ReportTitle = "Wash Area - Pick List - Received In Returns";
            }

            else if (Filter.IsReturnedFromTransferLoc)
            {
                ReportCommonDataViewModel.ReportTitle = "Wash Area - Pick List - Returned From Transfers";
            }

            else
            {
                ReportCommonDataViewModel.ReportTitle = "Wash Area - Pick List - Loaded Into Washers";

            }


            // The second title line is built from the filter's date and time range.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(
               Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);


            // The header model is bound as a single-row data set so the report can read it like
            // the results.
            var dataSource = new List<ReportCommonDataViewModel> { ReportCommonDataViewModel };
            BindDataSource(reportViewer, "ReportData", dataSource);
        }

        #endregion

        #region ReportSearchResultsViewModel Overrides

        /// <summary>
        /// Gets display title for the view.
        /// </summary>
        public override string Title
        {
            get
            {

                return "Report Viewer - Pick List Report";


            }
        }


        public override string ReportName
        {
            get
            {
                return "WashAreaReturnsPickListReport";

            }

           
        }

        #endregion


        #region Event Handlers

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // On gaining focus, the base handler runs first and then the view is shown.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // On losing focus, the view is hidden before the base handler runs, the reverse of the
            // order used on gaining focus.
            SetVisibility(false);
            base.OnViewLostFocus();
        }

        #endregion

    }


}
