/*
 * Drives the scan result history report: it builds a default filter starting at midnight today and
 * limited to the user's default processing site, opens the filter popup, and sends a search
 * request unless the filter is marked cancelled. Results are bound to the report viewer together
 * with a one-item header object whose second title line describes the date and time range. For
 * export, known column names get a fixed position and an upper-case header from ExportColumnEnum,
 * and all other names fall back to the base rules.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IScanResultHistoryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ScanResultHistoryReportViewModel : ReportSearchResultsViewModel<ReportScanResultHistoryFilterDTO, ReportScanResultHistoryDTO>, IScanResultHistoryReportViewModel
    {
        /// <summary>
        /// Declaration order is the export order: ExportColumnOrder returns each member's numeric
        /// value, so CreationDate is column 0 and PackIntroducedDate is column 16.
        /// </summary>
        private enum ExportColumnEnum
        {
            CreationDate,
            UniqueCode,
            UserCode,
            GIAI,
            Description,
            StatusWhenScannedDescription,
            LotWhenScanned,
            ScannedCode,
            ScanTypeDescription,
            ScanProcessAreaDescription,
            ResultDescr,
            Message,
            OperatorName,
            LoginName,
            WorkstationName,
            SiteLocationName,
            PackIntroducedDate
        }


        [ImportingConstructor]
        public ScanResultHistoryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }


        #region overrided methods

        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum column;
            // Enum.TryParse matches the column name to a member name, e.g. "GIAI" gives 3; names
            // that match no member use the base ordering.
            if (Enum.TryParse(columnName, out column))
            {
                return (int)column;
            }

            return base.ExportColumnOrder(columnName);
        }

        protected override string GetReportName()
        {
            // ReportCommonDataViewModel is created in OnNavigatedToView; before that the fixed
            // name is returned.
            if (ReportCommonDataViewModel != null)
            {
                return ReportCommonDataViewModel.ReportTitle;
            }
            return "Scan Result History";
        }

        protected override string ExportColumnHeader(string columnName)
        {
            // Maps each known column to its printed header; names that do not parse go to the base
            // header logic.
            ExportColumnEnum column;
            if (Enum.TryParse(columnName, out column))
            {
                switch (column)
                {
                    case ExportColumnEnum.StatusWhenScannedDescription:
                        return "STATUS BEFORE SCAN";

                    case ExportColumnEnum.LotWhenScanned:
                        return "LOT BEFORE SCAN";

                    case ExportColumnEnum.OperatorName:
                        return "OPERATOR";

                    case ExportColumnEnum.LoginName:
                        return "LOGIN";

                    case ExportColumnEnum.WorkstationName:
                        return "WORKSTATION";

                    case ExportColumnEnum.SiteLocationName:
                        return "SITE LOCATION";

                    case ExportColumnEnum.ScannedCode:
                        return "SCANNED CODE";

                    case ExportColumnEnum.ScanTypeDescription:
                        return "CODE TYPE";

                    case ExportColumnEnum.ScanProcessAreaDescription:
                        return "PROCESSING AREA";

                    case ExportColumnEnum.ResultDescr:
                        return "RESULT";

                    case ExportColumnEnum.Message:
                        return "ADDITIONAL INFORMATION";

                    case ExportColumnEnum.PackIntroducedDate:
                        return "ITEM INTRODUCED DATE";

                    case ExportColumnEnum.CreationDate:
                        return "SCAN DATE";

                    case ExportColumnEnum.UniqueCode:
                        return "CODE";

                    case ExportColumnEnum.UserCode:
                        return "USER CODE";

                    case ExportColumnEnum.GIAI:
                        return "GIAI";

                    case ExportColumnEnum.Description:
                        return "DESCRIPTION";

                    default:
                        return base.ExportColumnHeader(columnName);
                }
            }
            return base.ExportColumnHeader(columnName);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The header object is replaced after the base navigation, so each navigation starts
            // with a fresh title object that BindDataSources and GetReportName then read.
            base.OnNavigatedToView(navigationContext, callback);
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Scan Result History");
        }

        /// <summary>
        /// Show the Filter
        /// </summary>
        protected override void SetFilter()
        {
            // Cleared before the popup opens so a cancel flag left from an earlier filter session
            // does not block the next search.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "ScanResultHistoryReportFilterView", null, Filter);
        }


        protected override void CreateDefaultFilter(Action<ReportScanResultHistoryFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                // The default start is midnight today.
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // Sets the processing sites to just the user's default site, whether or not the user
            // is multi-site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportScanResultHistoryDTO>> callback)
        {
            // When the search is cancelled no request is sent and the callback is not invoked.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportScanResultHistoryRequest, ReportScanResultHistoryResponse>(new SearchReportScanResultHistoryRequest { EntityFilter = Filter }, callback);
            }
        }



        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Results", Results);

            // The second title line is rebuilt from the current filter's date and time range on
            // every bind, so it follows filter changes.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);

            // The header object is bound as a single-row data source named ReportData alongside
            // the Results rows.
            List<ReportCommonDataViewModel> items = new List<ReportCommonDataViewModel>();
            items.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", items);
        }

        public override string Title
        {
            get { return "Report Viewer - Scan Result History Report"; }
        }

        public override string ReportName
        {
            get { return "ScanResultHistoryReport"; }
        }

        #endregion overrided methods



        #region Event handlers


        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is set after the base handling when focus is gained and before it when
            // focus is lost, so the two handlers mirror each other.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }

        #endregion Event handlers
    }
}
