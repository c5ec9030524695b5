/*
 * Builds the theatre patient report in one of two modes: a sign-off record when navigation passes
 * record ids, or a patient history report otherwise. OnNavigatedToView picks the mode, which sets
 * the report title, the report name and whether the filter is shown. SetFilter opens the filter
 * popup on the shared Filter object, and DispatchSearchRequest sends the search unless that filter
 * was cancelled. BindDataSources flattens the results into one TheatreLocalViewModel row per
 * record and pack, then builds the second title line and the culture parameter. While the view is
 * active, session navigation is disallowed; it is allowed again on deactivation or on a cancelled
 * search.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Events;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(ITheatrePatientReportViewModel)), RegionMemberLifetime(KeepAlive = false)]
    public sealed class TheatrePatientReportViewModel : ReportSearchResultsViewModel<ReportTheatrePatientFilterDTO, ReportTheatrePatientDTO>, ITheatrePatientReportViewModel
    {
        /// <summary>
        /// Record ids taken from the navigation context; a non-null, non-empty list switches the
        /// view into sign-off mode.
        /// </summary>
        private IList<Guid> _patientRecordIds;
        /// <summary>
        /// Backs IsFilterVisible; false in sign-off mode, because the records to show are already
        /// fixed by the ids.
        /// </summary>
        private bool _isFilterVisible;
        /// <summary>
        /// Chooses the title text, the ReportName and whether DispatchSearchRequest pins the filter
        /// to the passed record ids.
        /// </summary>
        private bool _isSignOffReport;

        [ImportingConstructor]
        public TheatrePatientReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        /// <summary>
        /// Read-only, so OnNavigatedToView raises its change notification by hand once the mode is
        /// known.
        /// </summary>
        public bool IsFilterVisible
        {
            get { return _isFilterVisible; }
        }

        /// <summary>
        /// Searches at once when ids were passed, since no filter input is needed; otherwise the
        /// base class decides.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get
            {
                if (_patientRecordIds != null && _patientRecordIds.Count > 0)
                {
                    return true;
                }

                return base.PerformInitialSearch;
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // A null list and an empty list are handled alike, and both give history mode.
            _patientRecordIds = GetMultipleIdsFromContext(navigationContext);

            // Reset on every navigation so that a sign-off state from an earlier visit does not
            // carry over.
            _isSignOffReport = false;
            if (_patientRecordIds != null && _patientRecordIds.Count > 0)
            {
                _isSignOffReport = true;
            }

            if (_isSignOffReport)
            {
                ReportCommonDataViewModel = new ReportCommonDataViewModel("Theatre Patient Sign Off Record");
                _isFilterVisible = false;
            }
            else
            {
                ReportCommonDataViewModel = new ReportCommonDataViewModel("Theatre Patient History");
                _isFilterVisible = true;
            }

            base.OnNavigatedToView(navigationContext, callback);

            RaisePropertyChanged(() => IsFilterVisible);
        }

        /// <summary>
        /// IsCancelSearch is cleared before the popup is shown. This stops a cancel left over from
        /// an earlier search from blocking this one, since DispatchSearchRequest checks the flag
        /// later.
        /// </summary>
        protected override void SetFilter()
        {
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "TheatrePatientReportFilterView", null, Filter);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportTheatrePatientDTO>> callback)
        {
            // In sign-off mode the filter's record ids are replaced with a copy of the navigation
            // ids on every dispatch.
            if (_isSignOffReport)
            {
                Filter.TheatreRecordIds = _patientRecordIds.ToList();
            }

            // A cancelled search sends no request and never calls the callback.
            if (!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportTheatrePatientRequest, ReportTheatrePatientResponse>(new SearchReportTheatrePatientRequest()
                {
                    EntityFilter = Filter
                }, callback);
            }
            else
            {
                // Undoes the DisallowNavigation published in OnViewActivated, so the user is not
                // left locked in after cancelling.
                EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.AllowNavigation);
            }
        }

        /// <summary>
        /// Produces one report row per record and pack pair, and records with no packs still get a
        /// single row.
        /// </summary>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            List<TheatreLocalViewModel> theatreLocalViewModels = new List<TheatreLocalViewModel>();

            foreach (ReportTheatrePatientDTO record in this.Results)
            {
                // When OnlyShowChangedRecords is set, the inner false check adds nothing, so this
                // skips any record where no pack has HasHistory. That includes records with no
                // packs at all. For example, a record whose two packs both have HasHistory false
                // is skipped.
                if (Filter.OnlyShowChangedRecords && (Filter.OnlyShowChangedRecords == false || record.Packs.Any(x => x.HasHistory == true) == false))
                    continue;

                // The pack test runs before the removed-item filter. A record whose packs are all
                // filtered out therefore gives no rows rather than the placeholder.
                if (record.Packs.Any())
                {
                    // Hides packs that are patient items and inactive; packs that are not patient
                    // items stay whatever their state. The filtered list replaces record.Packs on
                    // the result object itself.
                    if (!Filter.ShowRemovedItems)
                        record.Packs = record.Packs.Where(x => x.IsPatientItem == false || x.IsActive == true).ToList();
                    else
                        record.Packs = record.Packs.ToList();

                    foreach (ReportTheatrePatientPackDTO pack in record.Packs)
                    {
                        theatreLocalViewModels.Add(new TheatreLocalViewModel(record, pack));
                    }
                }
                else
                {
                    // The placeholder pack gives a record with no packs one visible line in the
                    // report.
                    theatreLocalViewModels.Add(new TheatreLocalViewModel(record, new ReportTheatrePatientPackDTO() { Description = "NO ITEMS ASSIGNED" }));
                }
            }

            BindDataSource(reportViewer, "Packs", theatreLocalViewModels);

            string createTo = ReportCommonDataViewModel.SetDateTimeTitle(Filter.CreateDateFrom, Filter.CreateDateTo, Filter.CreateTimeFrom, Filter.CreateTimeTo, false);
            string signOffTo = ReportCommonDataViewModel.SetDateTimeTitle(Filter.SignOffDateFrom, Filter.SignOffDateTo, Filter.SignOffTimeFrom, Filter.SignOffTimeTo, false);
            // ReportCommonDataViewModel is reused between binds, and later lines append with +=.
            // Without this reset, text from an earlier bind would build up.
            ReportCommonDataViewModel.ReportTitleLine2 = string.Empty;
            if (!string.IsNullOrEmpty(createTo))
                ReportCommonDataViewModel.ReportTitleLine2 = "Created " + createTo;
            // Both ranges give "Created X", a new line, then "Sign Off Y". Only the sign-off range
            // gives "Sign Off Y" with no leading newline, and neither range leaves the line empty.
            if (!string.IsNullOrEmpty(signOffTo))
            {
                if (!string.IsNullOrEmpty(createTo))
                    ReportCommonDataViewModel.ReportTitleLine2 += Environment.NewLine;

                ReportCommonDataViewModel.ReportTitleLine2 += "Sign Off " + signOffTo;
            }

            List<ReportCommonDataViewModel> reportTitleData = new List<ReportCommonDataViewModel>();
            reportTitleData.Add(ReportCommonDataViewModel);

            BindDataSource(reportViewer, "ReportData", reportTitleData);

            // The report gets the system culture code as its "culture" parameter for its own
            // formatting.
            ReportParameter reportParm = new ReportParameter("culture", SettingService.GetSystemSettingString(SystemSettingEnum.SystemCultureCode));
            reportViewer.LocalReport.SetParameters(reportParm);
        }

        public override string Title
        {
            get
            {
                return "Report Viewer - Theatre Patient Report";
            }
        }

        public override string ReportName
        {
            get
            {
                // The mode picks which report definition is loaded.
                if (_isSignOffReport)
                    return "TheatrePatientSignOffReport";
                else
                    return "TheatrePatientHistoryReport";
            }
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Blocks session navigation while the report is open; OnViewDeactivated publishes
            // AllowNavigation to lift the block.
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.DisallowNavigation);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.AllowNavigation);
            base.OnViewDeactivated();
        }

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

        /// <summary>
        /// One flat report row that joins a patient record with one of its packs. Its properties
        /// read straight through to the two objects, so changes made to them later show up in the
        /// row.
        /// </summary>
        public sealed class TheatreLocalViewModel : NotificationObject
        {
            private ReportTheatrePatientDTO _patient;
            private ReportTheatrePatientPackDTO _pack;

            public TheatreLocalViewModel(ReportTheatrePatientDTO patient, ReportTheatrePatientPackDTO pack)
            {
                _patient = patient;
                _pack = pack;
            }

            public string PatientRecord
            {
                get { return _patient.PatientRecordNumber; }
            }

            public DateTime CreationDate
            {
                get { return _patient.CreationDate; }
            }

            public string CreationName
            {
                get { return _patient.CreateOperatorName; }
            }

            public string SignOffName
            {
                get { return _patient.SignOffOperatorName; }
            }

            public string PatientRef
            {
                get { return _patient.PatientRef; }
            }

            public string TheatreName
            {
                get { return _patient.TheatreName; }
            }

            public string PreviousRecord1Type
            {
                get { return _patient.PreviousRecord1Type; }
            }

            public string PreviousRecord1Reference
            {
                get { return _patient.PreviousRecord1Reference; }
            }

            public DateTime? PreviousRecord1ChangeDate
            {
                get { return _patient.PreviousRecord1ChangeDate; }
            }

            public string PreviousRecord1Reason
            {
                get { return _patient.PreviousRecord1Reason; }
            }

            public string PreviousRecord2Type
            {
                get { return _patient.PreviousRecord2Type; }
            }

            public string PreviousRecord2Reference
            {
                get { return _patient.PreviousRecord2Reference; }
            }

            public DateTime? PreviousRecord2ChangeDate
            {
                get { return _patient.PreviousRecord2ChangeDate; }
            }

            public string PreviousRecord2Reason
            {
                get { return _patient.PreviousRecord2Reason; }
            }

            /// <summary>
            /// Returns true for records that are not cancelled.
            /// </summary>
            public bool ShowCancelled
            {
                get { return !_patient.IsCancelled; }
            }

            public string CancelReason
            {
                get { return _patient.CancelReason; }
            }

            public DateTime PackAddedDate
            {
                get { return _pack.AddedDate; }
            }

            public string PackAddedName
            {
                get { return _pack.AddedOperatorName; }
            }

            public string PackCode
            {
                get { return _pack.UniqueCode; }
            }

            public string PackUserCode
            {
                get { return _pack.UserCode; }
            }

            public string PackGIAI
            {
                get { return _pack.GIAI; }
            }

            public string PackLot
            {
                get { return _pack.LotBatch; }
            }

            public string PackDescription
            {
                get { return _pack.Description; }
            }

            public string PackType
            {
                get { return _pack.Type; }
            }

            public int PackQuantity
            {
                get { return _pack.Quantity; }
            }

            public string PackSupplier
            {
                get { return _pack.SupplierName; }
            }

            public string PackNotes
            {
                get { return _pack.NoteText; }
            }

            public string RemovedOrAddedByOperator
            {
                get { return _pack.LastPatientItemHistoryCreatedByOperator; }
            }

            public string HistoryComment
            {
                get { return _pack.LastPatientItemHistoryComment; }
            }

            /// <summary>
            /// Empty when the pack has no history. Otherwise the wording depends on IsActive: an
            /// active pack reads as added after sign-off and an inactive pack as removed, each with
            /// the operator and comment from the pack's latest history entry.
            /// </summary>
            public string HistoryMessage
            {
                get
                {
                    if (_pack.HasHistory)
                        if (_pack.IsActive)
                            return "The item above was added to this record post sign-off by " + RemovedOrAddedByOperator + ". Reason: " + HistoryComment;
                        else
                            return "The item above was removed from this record post sign-off by " + RemovedOrAddedByOperator + ". Reason: " + HistoryComment;
                    else
                        return string.Empty;
                }
            }

            public decimal? PackCost
            {
                get { return _pack.Cost; }
            }

            public string PackComment
            {
                get { return _pack.Comment; }
            }

            public DateTime? SignOffDate
            {
                get 
                {
                    if (_patient.SignOffDate != null)
                        return _patient.SignOffDate;
                    else
                        return null;
                }
            }

            public string MatchName
            {
                get { return _patient.MatchOperatorName; }
            }
        }
    }
}
