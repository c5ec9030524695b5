/*
 * Runs the theatre patient item use report: it opens a filter popup, requires a patient reference,
 * sends the search request to the data service, and flattens each returned patient and its active
 * items into rows for a local report viewer. A cancel flag on the filter is cleared before the
 * popup opens and checked again in both Search and DispatchSearchRequest. When that flag is set,
 * no request is sent and a SessionUserControlEvent switches the session control back to the
 * reports control. View activation, deactivation and focus changes publish control events or
 * toggle visibility around the base class handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using SyvaVan.Common.Enums;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Validation;
using System.Data;
using Microsoft.Reporting.WinForms;

using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;

using SyvaVan.Client.Modules.Reporting;


namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    #region THEATREPATIENTUSEREPORTVIEWMODEL -----------------------------------------------------------
    /// <summary>
    /// Provides a view model for the theatre patient use report view
    /// </summary>
    [Export(typeof(ITheatrePatientUseReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]

    public sealed class TheatrePatientUseReportViewModel : ReportSearchResultsViewModel<ReportTheatrePatientUseFilterDTO, ReportTheatrePatientUseDTO>, ITheatrePatientUseReportViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TheatrePatientUseReportViewModel"/> class.
        /// </summary>
        /// <param name="ass">The authorization service.</param>
        [ImportingConstructor]
        public TheatrePatientUseReportViewModel(IAuthorizationService ass)
        :base(ass)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Replaces the common report data on every navigation, so title edits from an earlier
        /// visit are not carried over; BindDataSources dereferences this object, so it must be set
        /// before binding.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Theatre Item Use Report");
        }

        /// <summary>
        /// Clears the cancel flag before showing the popup, so a cancel from an earlier filter does
        /// not block the next search.
        /// </summary>
        protected override void SetFilter()
        {
           ((ReportFilterTransferObject)Filter).IsCancelSearch = false;
            // Passes the same Filter instance as the navigation parameter to the popup view.
            NavigateToView("PopupRegion", "TheatrePatientUseReportFilterView", null, Filter);
        }

        protected override void Search()
        {
            // A set cancel flag skips validation and searching entirely.
            if (!((ReportFilterTransferObject)Filter).IsCancelSearch)
            {
                // Only a null or empty reference is rejected; a whitespace-only reference passes
                // this check.
                if (string.IsNullOrEmpty(Filter.PatientRef))
                { 
                  RaiseNotificationRequest("Please enter a Patient reference", "Patient Reference missing");
                  return;
                }
                
                base.Search();
            }
            else
            {
                // On cancel, the session control is returned to the reports control instead of
                // running a search.
                EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.ReportsControl);
            }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportTheatrePatientUseDTO>> callback)
        {
            // Rechecks the flag here as well; when it is set, the callback is never invoked.
            if (!((ReportFilterTransferObject)Filter).IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportTheatrePatientUseRequest, ReportTheatrePatientUseResponse>(
                            new SearchReportTheatrePatientUseRequest { EntityFilter = Filter },
                            callback);
            }
            else
            {
                EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.ReportsControl);
            }
        }

        /// <summary>
        /// One row per patient and item pair, exposing patient fields and item fields side by side
        /// for the flat "Packs" data source.
        /// </summary>
        public sealed class TheatreUseLocalViewModel : NotificationObject
        {

            public TheatreUseLocalViewModel(ReportTheatrePatientUseDTO patient, ReportTheatrePatientUseItemDTO pack)
            {
                _patient = patient;
                _pack = pack;
               
            }

            private ReportTheatrePatientUseDTO _patient;
            private ReportTheatrePatientUseItemDTO _pack;
    
            public string PatientRecord {get{ return _patient.PatientRecordNumber;}}
            public string PatientRef { get { return _patient.PatientRef; } }

            /// <summary>
            /// A patient with no theatre gives Guid.Empty rather than null.
            /// </summary>
            public Guid TheatreId { get { return _patient.TheatreId ?? Guid.Empty; } }
            public string TheatreName { get { return _patient.TheatreName; } }

            public DateTime PackAddedDate{get{return _pack.AddedDate;}}
            public string PackAddedName { get { return _pack.AddedOperatorName; } }
            public string PackCode { get { return _pack.UniqueCode; } }
            public string PackLot { get { return _pack.LotBatch; } }
            public string PackDescription { get { return _pack.Description; } }
            public string PackType { get { return _pack.Type;} }
            public int PackQuantity { get { return _pack.Quantity; } }
            public decimal PackCost { get { return _pack.Cost; } }

        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            List<TheatreUseLocalViewModel> modifiedResults = new List<TheatreUseLocalViewModel>();

            // Flattens the results, keeping inactive items out: a patient with three items, two of
            // them active, gives two rows, and a patient with no active items gives none.
            foreach (var patient in Results)
                if (patient.Items.Any())
                    foreach (var pack in patient.Items.Where(x => x.IsActive))
                        modifiedResults.Add(new TheatreUseLocalViewModel(patient, pack));
            
                
            BindDataSource(reportViewer, "Packs", modifiedResults);

            // The patient reference is appended only while the user has not edited the title, so a
            // custom title survives rebinding.
            if (!ReportCommonDataViewModel.ReportTitleEdited)
                ReportCommonDataViewModel.ReportTitle = ReportCommonDataViewModel.BaseTitle + " for Patient Record " + Filter.PatientRef;
            
            // The second title line is rebuilt from the filter's date range on every bind, whether
            // or not the title was edited.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo);

            // The single common data object is wrapped in a one-item list because the report data
            // source is bound as a collection.
            List<ReportCommonDataViewModel> reportData = new List<ReportCommonDataViewModel>();
            reportData.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", reportData);

            // The report's "culture" parameter takes the system currency format setting, so cost
            // values follow that format.
            ReportParameter rp7 = new ReportParameter("culture", SettingService.GetSystemSettingString(SystemSettingEnum.CurrencyFormat));
            reportViewer.LocalReport.SetParameters(rp7);

        }

        /// <summary>
        /// Gets the View title.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get { return "Report Viewer - Theatre Patient Item Use Report"; }
        }

        /// <summary>
        /// Gets the name of the report.
        /// </summary>
        public override string ReportName
        {
            get { return "TheatrePatientUseReport"; }
        }


        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // The base handler runs first, then the pack reassessment audit control is published
            // for the active report view.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.PackReassessmentAuditControl);
        }
       
        protected override void OnViewDeactivated()
        {
            // Switches back to the reports control before the base deactivation runs, reversing
            // the publish done on activation.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.ReportsControl);
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // The base handler runs before visibility is turned on; on losing focus the order is
            // reversed.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }
        #endregion
    }

    #endregion
}
