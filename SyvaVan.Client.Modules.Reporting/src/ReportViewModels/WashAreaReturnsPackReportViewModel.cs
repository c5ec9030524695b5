/*
 * Runs a report of items returned to the wash area on top of a generic search-results base.
 * Navigating to the view creates the shared title data. The filter popup opens with an exportable
 * flag and the current filter, and a search goes to the data service unless the filter is marked
 * cancelled. Results and a one-item title list are then bound to the report viewer. Export columns
 * are ordered and headed by parsing their names against a private enum, and unknown names fall
 * back to the base class.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IWashAreaReturnsPackReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WashAreaReturnsPackReportViewModel : ReportSearchResultsViewModel<ReportWashAreaReturnsPackFilterDTO, ReportWashAreaReturnsPackDTO>, IWashAreaReturnsPackReportViewModel
    {
        /// <summary>
        /// Member order sets the export column order, because ExportColumnOrder returns each
        /// member's integer value: Date is 0 and PatientId is 10. Reordering members reorders the
        /// exported columns. Column names must match member names exactly, since TryParse is called
        /// without ignoring case.
        /// </summary>
        private enum ExportColumnEnum
        {
            Date,
            OperatorName,
            UniqueCode,
            UserCode,
            GIAI,
            Description,
            LotNumber,
            TransferPointName,
            Quantity,
            ItemQty,
            PatientId,
        }

        [ImportingConstructor]
        public WashAreaReturnsPackReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum col;
            if (Enum.TryParse<ExportColumnEnum>(columnName, out col))
            {
                return (int)col;
            }

            return base.ExportColumnOrder(columnName);
        }

        protected override string GetReportName()
        {
            // Before OnNavigatedToView has run, the common data is null, so this fixed title is
            // used instead.
            return ReportCommonDataViewModel != null ? ReportCommonDataViewModel.ReportTitle : "Wash Area Return Item History";
        }

        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum col;
            if (Enum.TryParse<ExportColumnEnum>(columnName, out col))
            {
                switch (col)
                {
                    case ExportColumnEnum.Date:
                        return "DATE RETURNED";
                    case ExportColumnEnum.OperatorName:
                        return "OPERATOR";
                    case ExportColumnEnum.UniqueCode:
                        return "CODE";
                    case ExportColumnEnum.UserCode:
                        return "USER CODE";
                    case ExportColumnEnum.GIAI:
                        return "GIAI";
                    case ExportColumnEnum.Description:
                        return "DESCRIPTION";
                    case ExportColumnEnum.LotNumber:
                        return "LOT";
                    case ExportColumnEnum.TransferPointName:
                        return "RETURN LOCATION";
                    case ExportColumnEnum.Quantity:
                        return "QUANTITY";
                    case ExportColumnEnum.ItemQty:
                        return "ITEM QTY";
                    case ExportColumnEnum.PatientId:
                        return "PATIENT ID";
                }
            }

            return base.ExportColumnHeader(columnName);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // A new object is created on each navigation, after the base handling. BindDataSources
            // dereferences it, so it must be set before binding.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Wash Area - Department Return Item");
        }

        protected override void SetFilter()
        {
            // DispatchSearchRequest returns without calling back while this flag is true. Clearing
            // it here keeps an earlier cancellation from suppressing the search after the filter
            // is edited again.
            Filter.IsCancelSearch = false;
            UriQuery query = new UriQuery();
            // The flag travels as the string form of the boolean in the navigation query.
            query.Add("IsExportable", true.ToString());
            NavigateToView("PopupRegion", "WashAreaReturnsPackReportFilterView", query, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportWashAreaReturnsPackFilterDTO> callback)
        {
            // The defaults are applied inside the base's callback, before the caller's callback
            // gets the filter: start date is today, and time is handled independently of date.
            base.CreateDefaultFilter(filter =>
                {
                    filter.DateFrom = DateTime.Today;
                    filter.IsTimeIndependentFromDate = true;
                    filter.IsTimeLinkedToDate = false;
                    callback(filter);
                });

            // This replaces any existing site list with one holding only the user's default site
            // location.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportWashAreaReturnsPackDTO>> callback)
        {
            if (Filter.IsCancelSearch)
            {
                // The callback is not invoked here, so the caller receives no response for a
                // cancelled search.
                return;
            }

            DataService.DispatchRequest<SearchReportWashAreaReturnsPackRequest, ReportWashAreaReturnsPackResponse>(new SearchReportWashAreaReturnsPackRequest() { EntityFilter = Filter }, callback);
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // "Packs" and "ReportData" are the dataset names the report definition must use.
            base.BindDataSource(reportViewer, "Packs", Results);
            // The second title line is built from the filter's date and time range and the
            // time-linked flag.
            ReportCommonDataViewModel.ReportTitleLine2 =
                ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);

            // The data source takes a collection, so the single title object is wrapped in a
            // one-item list.
            List<ReportCommonDataViewModel> reportCommonDataVM = new List<ReportCommonDataViewModel>();
            reportCommonDataVM.Add(ReportCommonDataViewModel);

            base.BindDataSource(reportViewer, "ReportData", reportCommonDataVM);
        }

        public override string Title
        {
            get { return "Report Viewer - Wash Area - Department Return Item History Report"; }
        }

        public override string ReportName
        {
            get { return "WashAreaReturnsPackReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // The view is hidden before the base lost-focus handling runs. On focus, it is shown
            // after the base handling.
            SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
