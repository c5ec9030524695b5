/*
 * Drives the non-conformance comment history report: it takes a filter from the navigation region
 * context, sends searches through the data service, binds the results to a ReportViewer and sets
 * the export column order and headers. OnNavigatedToView stores the context filter in _filter.
 * Later calls to CreateDefaultFilter and PerformInitialSearch reuse it, so a filter passed in
 * skips default creation and makes PerformInitialSearch report true. SetFilter opens the filter
 * popup on the current Filter, and DispatchSearchRequest sends nothing while that filter's
 * IsCancelSearch flag is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IPackNonConformanceCommentReportViewModel)),
     RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackNonConformanceCommentReportViewModel : ReportSearchResultsViewModel<
                                                ReportNonConformanceCommentFilterDTO, ReportNonConformanceCommentDTO>, IPackNonConformanceCommentReportViewModel
    {
        /// <summary>
        /// Holds the filter taken from the region context, or null when the context is not a
        /// ReportNonConformanceCommentFilterDTO, because the as cast yields null.
        /// </summary>
        private ReportNonConformanceCommentFilterDTO _filter;
        private bool _showFilter;

        [ImportingConstructor]
        public PackNonConformanceCommentReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }


        public bool ShowFilter
        {
            get => _showFilter;
            // Raises the change notification only when the value actually changes.
            set
            {
                if (_showFilter == value) return;
                _showFilter = value;
                RaisePropertyChanged(() => ShowFilter);
            }
        }

        /// <summary>
        /// Member names match export column names, and each value is that column's position, so
        /// "LotNumber" is placed at index 6.
        /// </summary>
        private enum ExportColumnEnum
        {
            NonConformUniqueCode = 0,
            NonConformReason = 1,
            UniqueCode = 2,
            UserCode = 3,
            GIAI = 4,
            Description = 5,
            LotNumber = 6,
            CreationDate = 7,
            CreateOperatorName = 8,
            CommentType = 9,
            Comment = 10
        }

        protected override int ExportColumnOrder(string columnName)
        {
            // Names that are not members of the enum fall through to the base ordering.
            if (Enum.TryParse(columnName, out ExportColumnEnum columnOrder))
            {
                return (int)columnOrder;
            }
            return base.ExportColumnOrder(columnName);
        }

        protected override string GetReportName()
        {
            // ReportCommonDataViewModel is only assigned at the end of OnNavigatedToView, so
            // before that the fixed name is returned.
            if (ReportCommonDataViewModel != null)
            {
                return ReportCommonDataViewModel.ReportTitle;
            }

            return "Non Conformance Comment History";
        }

        protected override string ExportColumnHeader(string columnName)
        {
            // Example: "CreationDate" parses to CreationDate and is exported under the header
            // "COMMENT DATE". Unknown names use the base header.
            if (Enum.TryParse(columnName, out ExportColumnEnum columnHeader))
            {
                switch (columnHeader)
                {
                    case ExportColumnEnum.NonConformUniqueCode: return "LOG NUMBER";
                    case ExportColumnEnum.NonConformReason: return "REASON" ;
                    case ExportColumnEnum.UniqueCode: return "ITEM CODE" ;
                    case ExportColumnEnum.UserCode: return "USER CODE" ;
                    case ExportColumnEnum.GIAI: return "GIAI" ;
                    case ExportColumnEnum.Description: return "DESCRIPTION" ;
                    case ExportColumnEnum.LotNumber: return "LOT NUMBER" ;
                    case ExportColumnEnum.CreationDate: return "COMMENT DATE" ;
                    case ExportColumnEnum.CreateOperatorName: return "COMMENT OPERATOR" ;
                    case ExportColumnEnum.CommentType: return "TYPE" ;
                    case ExportColumnEnum.Comment: return "COMMENT" ;
                }
            }

            return base.ExportColumnHeader(columnName);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            _filter = navigationContext.NavigationService.Region.Context as
                ReportNonConformanceCommentFilterDTO;
            Filter = _filter;
            // An IsViewOnly value of "true" hides the filter, and a missing or empty value shows
            // it. bool.Parse throws on any text other than true or false.
            var value = GetValueFromContext("IsViewOnly");
            if (!string.IsNullOrEmpty(value))
            {
                ShowFilter = !bool.Parse(value);
            }
            else
            {
                ShowFilter = true;
            }

            base.OnNavigatedToView(navigationContext, callback);
            // A fresh ReportCommonDataViewModel replaces the previous one on every navigation and
            // is created after the base handling has run.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Non Conformance Comment History");
        }

        protected override void SetFilter()
        {
            // Clears any earlier cancel so that later searches are not suppressed, then passes
            // this Filter as the popup's context.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "PackNonConformanceCommentReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportNonConformanceCommentFilterDTO> callback)
        {
            // A filter that came through navigation is used as it is. The callback is not invoked
            // and no defaults are applied.
            if (_filter != null)
            {
                Filter = _filter;
                return;
            }

            // The base-created filter gets today's date as DateFrom before it is handed on to the
            // callback.
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // These lines work on Filter after the base call returns. By default the owner and
            // processing site lists each hold only the user's default site, and adhoc records are
            // excluded.
            Filter.OwnerSiteIds = new List<Guid>();
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.AdhocRecord = FilterExclusionTypeEnum.ExcludeAdhoc;
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        public override bool PerformInitialSearch
        {
            get
            {
                if (_filter != null) return true;
                return base.PerformInitialSearch;
            }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportNonConformanceCommentDTO>> callback)
        {
            // While IsCancelSearch is true, no request is sent and the callback is never invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportNonConformanceCommentRequest, ReportNonConformanceCommentResponse>(
                    new SearchReportNonConformanceCommentRequest { EntityFilter = Filter }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "NonConform", Results);
            // The second title line is built from the filter's date and time range.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);

            // The report's "ReportData" source takes a list, so the single common-data object is
            // wrapped in a one-item list.
            var list = new List<ReportCommonDataViewModel>
            {
                ReportCommonDataViewModel
            };
            BindDataSource(reportViewer, "ReportData", list);
            int results = Results.Count;
            // TotalRecords carries the result count as text, so 12 rows become "12".
            ReportParameter countParameter = new ReportParameter("TotalRecords", results.ToString());
            reportViewer.LocalReport.SetParameters(countParameter);
        }

        public override string Title
        {
            get { return "Report Viewer - Non Conformance Comment History Report"; }
        }

        public override string ReportName
        {
            get { return "PackNonConformanceCommentReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // The view is made visible after the base focus handling runs.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            // The view is hidden before the base lost-focus handling runs.
            SetVisibility(false);
            base.OnViewLostFocus();
        }

    }
}
