/*
 * Drives the legacy audit report. It creates the header object on navigation, opens the
 * LegacyAuditReportFilterView popup with the shared filter, sends the audit search unless the
 * popup was cancelled, and binds the results plus a one-item header list to the report viewer.
 * Titles are derived from the filter's data set connection and date range, with no time of day.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using Microsoft.Reporting.WinForms;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(ILegacyAuditReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class LegacyAuditReportViewModel : ReportSearchResultsViewModel<ReportLegacyAuditFilterDTO, ReportLegacyAuditDTO>, ILegacyAuditReportViewModel
    {
        [ImportingConstructor]
        public LegacyAuditReportViewModel(IAuthorizationService ass) : base(ass)
        {
        }


        #region ILegacyAuditReportViewModel Members

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // Each navigation creates a new header with the base title "Audit Report", which
            // BindDataSources then builds on.
            base.ReportCommonDataViewModel = new ReportCommonDataViewModel("Audit Report");
        }


        protected override void SetFilter()
        {
            // Clearing the cancel flag before the popup opens lets a new search go out unless the
            // popup sets the flag again.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "LegacyAuditReportFilterView", null, Filter);
        }


        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportLegacyAuditDTO>> callback)
        {
            // A cancelled filter sends nothing, and the callback is not called.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportLegacyAuditRequest, ReportLegacyAuditResponse>(new SearchReportLegacyAuditRequest { EntityFilter = Filter }, callback);
            }
        }


        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);

            // A title the user has edited is kept. Otherwise the connection name is appended, so a
            // connection named "Archive" gives "Audit Report for Archive".
            if (!this.ReportCommonDataViewModel.ReportTitleEdited)
            {
                this.ReportCommonDataViewModel.ReportTitle =
                    this.ReportCommonDataViewModel.BaseTitle +
                    " for " + Filter.DataSetConnectionName;
            }

            this.ReportCommonDataViewModel.ReportTitleLine2 =
                this.ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, null, null, false);     // there are no times for this report

            // The header is wrapped in a list and bound after both title lines are set, so the
            // report sees the final text.
            List<ReportCommonDataViewModel> dataSource = new List<ReportCommonDataViewModel>();
            dataSource.Add(this.ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", dataSource);
        }

        public override string Title
        {
            get { return "Report Viewer - Legacy Audit Report"; }
        }

        public override string ReportName { get { return "LegacyAuditReport"; } }

        #endregion

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {            
            // Visibility is turned on after the base focus handling and off before the base
            // lost-focus handling.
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
