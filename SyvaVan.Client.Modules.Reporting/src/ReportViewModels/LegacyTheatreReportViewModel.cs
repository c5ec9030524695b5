/*
 * Drives the report viewer page for the legacy theatre report. SetFilter clears the cancel flag
 * and opens the filter dialog in the popup region, sharing the same Filter object.
 * DispatchSearchRequest sends the search only if that dialog was not cancelled. BindDataSources
 * hands the results, a one-item title data source and a culture parameter to the report viewer.
 * Focus changes show or hide the view through SetVisibility.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Logging;
using SyvaVan.Client.Infrastructure.Services;
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.Reporting.Views;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Exceptions;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Requests.Report;
using System.Windows;
using System.Linq.Expressions;
using SyvaVan.Common.TransferObjects;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// With KeepAlive false, Prism removes the view from its region once it is deactivated, so each
    /// navigation here gets a fresh instance.
    /// </summary>
    [Export(typeof(ILegacyTheatreReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class LegacyTheatreReportViewModel : ReportSearchResultsViewModel<ReportLegacyTheatreFilterDTO, ReportLegacyTheatreDTO>, ILegacyTheatreReportViewModel
    {
        #region Constructors

        [ImportingConstructor]
        public LegacyTheatreReportViewModel(IAuthorizationService ass)
            : base(ass)
        {

        }

        #endregion

        #region Interface implementations

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // This is created after the base navigation handling, with "Theatre Report" as its
            // base title, and replaced on every navigation.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Theatre Report");
        }

        protected override void SetFilter()
        {
            // The flag is reset so that a cancel left over from an earlier dialog does not block
            // the search that follows this one.
            Filter.IsCancelSearch = false;
            // Open Filter view
            NavigateToView("PopupRegion", "LegacyTheatreReportFilterView", null, Filter);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportLegacyTheatreDTO>> callback)
        {
            // If cancel button pressed then don't do a search
            if (!Filter.IsCancelSearch)
            {
                // When IsCancelSearch is true, neither the request nor the callback runs.
                DataService.DispatchRequest<SearchReportLegacyTheatreRequest, ReportLegacyTheatreResponse>(new SearchReportLegacyTheatreRequest { EntityFilter = Filter }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            BindDataSource(reportViewer, "Packs", Results);
            // A title the user has edited is kept. Otherwise the title is BaseTitle + " for " +
            // the data set name: for example, "Theatre Report" and "Main" give "Theatre Report for
            // Main". A null name leaves the title ending in " for ".
            if (!ReportCommonDataViewModel.ReportTitleEdited)
            {
                ReportCommonDataViewModel.ReportTitle = ReportCommonDataViewModel.BaseTitle
                        + " for " + Filter.DataSetConnectionName;
            }
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(
                                                                   Filter.DateFrom, Filter.DateTo, null, null);

            // BindDataSource takes a collection, so the single common-data view model is wrapped
            // in a one-item list and bound as "ReportData".
            List<ReportCommonDataViewModel> templist = new List<ReportCommonDataViewModel>();
            templist.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", templist);

            // UI Culture parameter
            ReportParameter culture = new ReportParameter("culture", SettingService.GetSystemSettingString(SystemSettingEnum.ReportingCulture));
            // The report receives the ReportingCulture system setting as its "culture" parameter.
            reportViewer.LocalReport.SetParameters(culture);
        }

        #endregion

        #region Prism Implementations

        public override string Title
        {
            get { return "Report Viewer - Legacy Theatre Report"; }
        }

        public override string ReportName
        {
            get { return "LegacyTheatreReport"; }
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
            // The view is hidden before the base class handles the loss of focus; OnViewGotFocus
            // shows it again after the base handling.
            SetVisibility(false);
            base.OnViewLostFocus();
        }

        #endregion
    }
}
