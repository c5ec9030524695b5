/*
 * Turns the non-conformance search results into data sources for a local report viewer and
 * controls how the same results are exported. On navigation a common-data object holding the
 * report title is created; GetReportName and BindDataSources both read it, so it must exist before
 * binding. A search first builds default filter values, then SetFilter opens a popup on the shared
 * Filter, and DispatchSearchRequest sends that Filter only while its cancel flag is clear.
 * BindDataSources then expands each result into one row per stock line, adds one summary row per
 * result, and tallies the twenty most frequent reasons with the rest folded into "Others".
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Data;
    using System.Linq;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.ViewModel;
    using Microsoft.Reporting.WinForms;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
    using SyvaVan.Common.Requests.Report;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Report;
    using SyvaVan.Common.TransferObjects.Report;

    #endregion

    /// <summary>
    /// Exported to MEF under its interface; KeepAlive = false lets Prism remove the view from its
    /// region once deactivated, so each navigation works on a fresh instance.
    /// </summary>
    [Export(typeof(IPackNonConformanceDetailsReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackNonConformanceDetailsReportViewModel : ReportSearchResultsViewModel<ReportNonConformanceFilterDTO, ReportNonConformanceDTO>, IPackNonConformanceDetailsReportViewModel
    {
        #region Import Constructor

        /// <summary>
        /// MEF supplies the authorization service, which goes straight to the base class;
        /// CreateDefaultFilter later reads its default site from it.
        /// </summary>
        [ImportingConstructor]
        public PackNonConformanceDetailsReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        #endregion

        #region Export Enum

        /// <summary>
        /// Member order sets export column order through ExportColumnOrder, so moving a member
        /// moves its column. Each name must match a result column name exactly, because
        /// Enum.TryParse is case-sensitive here.
        /// </summary>
        private enum ExportColumnEnum
        {
            NonConformUniqueCode,
            NonConformReason,
            NonConformStatus,
            Date,
            OperatorName,
            MachineName,
            CycleNumber,
            NonConformComment,
            UniqueCode,
            UserCode,
            GIAI,
            Description,
            LotNumber,
            NonConformPackStatus,
            NonConformPackNewStatus,
            DefaultTransferPoint,
            SignOffDate,
            SignOffOperator,
            SignOffComment,
            NonConformTargetCompletionDate,
            NonConformConcessionExpiryDate,
            RaisedInModule,
            ReasonDetail,
            PatientRef,
            PatientImpact,
            AccountableOperator,
            RootCauseReason,
            RootCauseDetail,
            ImmediateAction,
            CorrectiveAction,
            PreventativeAction,
            Effectiveness,
            ConcessionDetails,
            ReinstatementReason,
        }

        #endregion

        #region ReportSearchResultsViewModel Members

        /// <summary>
        /// A column name that parses returns its ordinal, e.g. "CycleNumber" gives 6 and sorts
        /// after "MachineName" (5). Any name that fails to parse keeps the order the base class
        /// gives it.
        /// </summary>
        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum e;
            if (Enum.TryParse(columnName, out e))
            {
                return (int)e;
            }
            else
            {
                return base.ExportColumnOrder(columnName);
            }
        }

        /// <summary>
        /// Before OnNavigatedToView has created the common data, this falls back to a fixed name.
        /// </summary>
        protected override string GetReportName()
        {
            if (ReportCommonDataViewModel != null) {
                return ReportCommonDataViewModel.ReportTitle;
            }
            else {
                return "Item Non Conformance Detail";
            }
        }

        /// <summary>
        /// Each of the 34 enum members has its own header, and several differ from the field name,
        /// e.g. NonConformPackStatus becomes "ORIGINAL POSITION". The default branch only runs for
        /// a value that parses without naming a member, such as a numeric string. Names that do not
        /// parse get the base header.
        /// </summary>
        protected override string ExportColumnHeader(string columnName) {
            ExportColumnEnum e;
            if (Enum.TryParse(columnName, out e)) {
                switch (e) {
                    case ExportColumnEnum.NonConformUniqueCode: return "LOG NUMBER";
                    case ExportColumnEnum.NonConformReason: return "REASON"; 
                    case ExportColumnEnum.NonConformStatus: return "STATUS";
                    case ExportColumnEnum.Date: return "DATE RAISED";
                    case ExportColumnEnum.OperatorName: return "OPERATOR";
                    case ExportColumnEnum.MachineName: return "MACHINE";
                    case ExportColumnEnum.CycleNumber: return "CYCLE";
                    case ExportColumnEnum.NonConformComment: return "COMMENT";
                    case ExportColumnEnum.UniqueCode: return "ITEM CODE";
                    case ExportColumnEnum.UserCode: return "USER CODE";
                    case ExportColumnEnum.GIAI: return "GIAI";
                    case ExportColumnEnum.Description: return "DESCRIPTION";
                    case ExportColumnEnum.LotNumber: return "LOT NUMBER";
                    case ExportColumnEnum.NonConformPackStatus: return "ORIGINAL POSITION";
                    case ExportColumnEnum.NonConformPackNewStatus: return "NEW POSITION";
                    case ExportColumnEnum.DefaultTransferPoint: return "DEFAULT TRANSFER POINT";
                    case ExportColumnEnum.SignOffDate: return "SIGN OFF DATE";
                    case ExportColumnEnum.SignOffOperator: return "SIGN OFF OPERATOR";
                    case ExportColumnEnum.SignOffComment: return "SIGN OFF COMMENT";
                    case ExportColumnEnum.NonConformConcessionExpiryDate: return "CONCESSION EXPIRY DATE";
                    case ExportColumnEnum.NonConformTargetCompletionDate: return "TARGET COMPLETION DATE";
                    case ExportColumnEnum.PatientRef: return "PATIENT REF";
                    case ExportColumnEnum.PatientImpact: return "PATIENT IMPACT";
                    case ExportColumnEnum.AccountableOperator: return "ACCOUNTABLE OPERATOR";
                    case ExportColumnEnum.RaisedInModule: return "RAISED IN MODULE";
                    case ExportColumnEnum.RootCauseReason: return "ROOT CAUSE";
                    case ExportColumnEnum.RootCauseDetail: return "ROOT CAUSE DETAIL";
                    case ExportColumnEnum.ReasonDetail: return "REASON DETAIL";
                    case ExportColumnEnum.CorrectiveAction: return "CORRECTIVE ACTION";
                    case ExportColumnEnum.ImmediateAction: return "IMMEDIATE ACTION";
                    case ExportColumnEnum.PreventativeAction: return "PREVENTATIVE ACTION";
                    case ExportColumnEnum.Effectiveness: return "EFFECTIVENESS";
                    case ExportColumnEnum.ConcessionDetails: return "CONCESSION DETAILS";
                    case ExportColumnEnum.ReinstatementReason: return "REINSTATEMENT REASON";
                    default: return base.ExportColumnHeader(columnName);
                }
            }
            else {
                return base.ExportColumnHeader(columnName);
            }
        }

        /// <summary>
        /// The base handler runs first, and then the common data is replaced, so each navigation
        /// starts with a fresh title object and no second title line from a previous run.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);       
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Non Conformance Details");    
        }

        protected override void SetFilter()
        {
            // Clears the flag that DispatchSearchRequest checks, so the popup always opens on a
            // filter whose search is not cancelled.
            Filter.IsCancelSearch = false;
            // The shared Filter instance itself is passed as the navigation parameter, so whatever
            // the popup changes is what the next search sends.
            NavigateToView(RegionNames.PopupRegion, ViewNames.PackNonConformanceReportFilterView, null, Filter);
        }

        /// <summary>
        /// The base callback sets the start date to the start of today before passing the filter
        /// on. The site lists and the ad hoc exclusion are assigned to Filter afterwards, so they
        /// rely on Filter already holding the new object when the base call returns.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportNonConformanceFilterDTO> callback)
        {
            // Wraps the caller's callback so the filter's start date is set to today before the
            // filter reaches the caller.
            base.CreateDefaultFilter(delegate(ReportNonConformanceFilterDTO filter)
            {
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // Both site lists start with only the user's default site. The ad hoc setting is
            // Exclude, so by default ad hoc records are left out.
            Filter.OwnerSiteIds = new List<Guid>();
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.AdhocRecord = SyvaVan.Common.Enums.FilterExclusionTypeEnum.Exclude;
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportNonConformanceDTO>> callback)
        {
            // While the flag is set, no request is sent and the callback is never invoked, so the
            // caller receives no response at all.
            if (!Filter.IsCancelSearch)
            {
                // The request carries the Filter object itself. The typed lambda passes the report
                // response on as the base search response.
                DataService.DispatchRequest(
                        new SearchReportNonConformanceRequest { EntityFilter = Filter },
                        (ReportNonConformanceResponse response) => callback(response));
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            List<NCLocalViewModel> itemList = new List<NCLocalViewModel>();
            List<NCSummaryViewModel> localizedSummaryList = new List<NCSummaryViewModel>();
            foreach (ReportNonConformanceDTO pack in Results) {               
                // A record with stock lines gives one row per line, e.g. three lines give three
                // rows, each repeating the record's data. A record whose list is null or empty
                // still gets a single row with an empty stock object, so it is never dropped from
                // the detail table.
                if((pack.StockList != null) && pack.StockList.Any()) {
                    foreach(ReportNonConformanceStockDTO stock in pack.StockList) {
                        itemList.Add(new NCLocalViewModel(pack, stock));
                    }
                } else {
                    itemList.Add(new NCLocalViewModel(pack, new ReportNonConformanceStockDTO()));
                }
                // Exactly one summary row per record, however many stock rows it produced.
                localizedSummaryList.Add(new NCSummaryViewModel(pack));
            }

            // ordered grouping
            var reasons = Results.GroupBy(p => p.NonConformReason)
                .Select(g => new { 
                    Reason = g.Key, 
                    Quantity = g.Count() })
                .OrderByDescending(x => x.Quantity);

            // selection of top N
            int N = 20, nOthers = 0;
            // The groups arrive sorted by count, largest first. OrderByDescending is stable, so
            // groups with equal counts keep the order in which their reasons first appear in
            // Results. The first twenty become their own rows.
            var reasonSummaryList = new List<NCReasonSummaryViewModel>();
            foreach (var reason in reasons)
            {
                // Once twenty reasons have been taken, every later group only adds its count to
                // the Others total. For example, with 25 distinct reasons, the 5 smallest are
                // summed into one row.
                if (N == 0)
                {
                    nOthers += reason.Quantity;
                }
                else
                {                    
                    reasonSummaryList.Add(new NCReasonSummaryViewModel(reason.Reason, reason.Quantity));
                    N--;
                }
            }
             
            // With twenty or fewer distinct reasons, nOthers stays 0 and no Others row is added,
            // so the chart never shows an empty bucket.
            if (nOthers > 0) {
                reasonSummaryList.Add(new NCReasonSummaryViewModel("Others", nOthers));
            }

            // These dataset names must match the names in the report definition; a mismatch leaves
            // that part of the report without data.
            BindDataSource(reportViewer, "NonConform", itemList);
            BindDataSource(reportViewer, "Summary", localizedSummaryList);
            BindDataSource(reportViewer, "ReasonSummary", reasonSummaryList);
            // The second title line is built from the filter's date and time range at binding
            // time, so it reflects the filter that produced Results.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);
            // The report reads the common data as a dataset, so the single object is wrapped in a
            // one-item list.
            List<ReportCommonDataViewModel> reportCommonDateTitleViewModelList = new List<ReportCommonDataViewModel>();
            reportCommonDateTitleViewModelList.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", reportCommonDateTitleViewModelList);

            // Counts records, not detail rows: one record with three stock lines adds three rows
            // but only 1 to TotalRecords.
            int total = Results.Count;
            ReportParameter toalRecords = new ReportParameter("TotalRecords", total.ToString());
            reportViewer.LocalReport.SetParameters(toalRecords);
        }

        public override string Title
        {
            get { return "Report Viewer - Item Non Conformance Details Report"; }
        }

        /// <summary>
        /// A fixed identifier, separate from the display title that GetReportName returns.
        /// </summary>
        public override string ReportName
        {
            get { return "PackNonConformanceDetailsReport"; }
        }

        #endregion

        #region Override MEthods

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is switched on after the base focus handling has run.
            SetVisibility(true);
        }
        protected override void OnViewLostFocus()
        {
            // Visibility is switched off before the base lost-focus handling runs, the reverse of
            // the order used on gaining focus.
            SetVisibility(false);
            base.OnViewLostFocus();
        }

        
        #endregion
        #region NestedType

        /// <summary>
        /// One detail row pairs a record with one of its stock lines. Every getter reads the stored
        /// DTOs on each call, so rows show the DTOs' current values, and all rows from the same
        /// record share the same record data.
        /// </summary>
        public sealed class NCLocalViewModel : NotificationObject
        {

            private ReportNonConformanceDTO _pack;
            private ReportNonConformanceStockDTO _stock;

            public NCLocalViewModel(ReportNonConformanceDTO pack, ReportNonConformanceStockDTO stock)
            {
                _pack = pack;
                _stock = stock;
            }

            /// <summary>
            /// Date and the identifier come from the record, so every stock row of one record
            /// carries the same values and can be grouped by them.
            /// </summary>
            public DateTime Date { get { return _pack.Date; } }
            public Guid NonConformanceId { get { return _pack.Id; } }
            #region Pack Data
            public string PackCode { get { return _pack.UniqueCode; } }
            public string PackUserCode { get { return _pack.UserCode; } }
            public string PackDescription { get { return _pack.Description; } }
            public string PackGIAI { get { return _pack.GIAI; } }
            public string PackLotNumber { get { return _pack.LotNumber; } }
            #endregion
            #region Stock Data
            /// <summary>
            /// For the placeholder stock object created when a record has no stock lines, these
            /// return that object's default values.
            /// </summary>
            public string StockCode { get { return _stock.UniqueCode; } }
            public string StockGIAI { get { return _stock.GIAI; } }
            public string StockDescription { get { return _stock.Description; } }
            public Int64 StockQuantity { get { return _stock.Quantity; } }
            #endregion
            #region Operation
            public string OperatorName { get { return _pack.OperatorName; } }
            public string MachineName { get { return _pack.MachineName; } }
            public string CycleNumber { get { return _pack.CycleNumber; } }
            #endregion
            #region NonConformity
            /// <summary>
            /// The NonConformance-prefixed names are what the report binds to, while the export
            /// enum uses the DTO's NonConform-prefixed names.
            /// </summary>
            public string NonConformanceCode { get { return _pack.NonConformUniqueCode; } }
            public string NonConformanceReason { get { return _pack.NonConformReason; } }
            public string NonConformanceStatus { get { return _pack.NonConformStatus; } }
            public string NonConformancePackStatus { get { return _pack.NonConformPackStatus; } }
            public string NonConformancePackNewStatus { get { return _pack.NonConformPackNewStatus; } }
            public string NonConformanceComment { get { return _pack.NonConformComment; } }
            /// <summary>
            /// Sign-off and the target and concession dates stay null on records that lack them,
            /// and the report receives null.
            /// </summary>
            public DateTime? SignOffDate { get { return _pack.SignOffDate; } }
            public string SignOffOperator { get { return _pack.SignOffOperator; } }
            public string SignOffComment { get { return _pack.SignOffComment; } }
            public string DefaultTranferPoint { get { return _pack.DefaultTransferPoint; } }
            public DateTime? NonConformanceTargetDate { get { return _pack.NonConformTargetCompletionDate; } }
            public DateTime? NonConformanceConcessionExpiryDate { get { return _pack.NonConformConcessionExpiryDate; } }

            /// <summary>
            /// The remaining getters pass record fields through unchanged, including MiscNote,
            /// which has no matching export column.
            /// </summary>
            public bool IsActive { get { return _pack.IsActive; } }
            public string RootCauseReason { get { return _pack.RootCauseReason; } }
            public string PatientRef { get { return _pack.PatientRef; } }
            public string RaisedInModule { get { return _pack.RaisedInModule; } }
            public string ReasonDetail { get { return _pack.ReasonDetail;  } }
            public string RootCauseDetail { get { return _pack.RootCauseDetail; } }
            public string ImmediateAction { get { return _pack.ImmediateAction; } }
            public string CorrectiveAction { get { return _pack.CorrectiveAction; } }
            public string PreventativeAction { get { return _pack.PreventativeAction; } }
            public string MiscNote { get { return _pack.MiscNote; } }
            public string Effectiveness { get { return _pack.Effectiveness; } }
            public string ConcessionDetails { get { return _pack.ConcessionDetails;  } }
            public string ReinstatementReason { get { return _pack.ReinstatementReason; } }
            #endregion

        }

        /// <summary>
        /// Copies module, theatre and reason fields from one record when it is constructed, so
        /// later changes to the DTO do not reach it.
        /// </summary>
        public sealed class NCSummaryViewModel : NotificationObject
        {
            private Guid _moduleId;
            private string _moduleDescription;
            private int _moduleSortOrder;
            private Guid? _theatreId;
            private string _theatreDescription;
            private Guid _reasonId;
            private string _reason;

            public NCSummaryViewModel(ReportNonConformanceDTO pack)
            {
                _moduleId = pack.ModuleId;
                _moduleDescription = pack.ModuleDescription;
                _theatreId = pack.TheatreId;
                _theatreDescription = pack.TheatreDescription;
                _reasonId = pack.NonConformReasonId;
                _reason = pack.NonConformReason;
                // ModuleSortOrder is 1 for a record with a module and 2 when ModuleId is
                // Guid.Empty, so rows without a module can be sorted after those with one.
                _moduleSortOrder = 1;

                if (_moduleId == Guid.Empty)
                {
                    _moduleSortOrder = 2;
                }
            }
            public Guid ModuleId { get { return _moduleId; } }
            public string ModuleDescription { get { return _moduleDescription; } }
            public int ModuleSortOrder { get { return _moduleSortOrder;} }
            public Guid? TheatreId { get { return _theatreId; } }
            public string TheatreDescription { get { return _theatreDescription; } }
            public Guid ReasonId { get { return _reasonId; } }
            public string Reason { get { return _reason; } }
        }

        /// <summary>
        /// One row of the reason chart, either a single reason or the combined "Others" bucket,
        /// with its record count.
        /// </summary>
        public sealed class NCReasonSummaryViewModel : NotificationObject
        {
            private string _reason;
            private int _quantity;

            public NCReasonSummaryViewModel(string reason, int quantity)
            {
                _reason = reason;
                _quantity = quantity;
            }
            public string Reason { get { return _reason; } }
            public int Quantity { get { return _quantity; } }
        }
        #endregion
    }
}
