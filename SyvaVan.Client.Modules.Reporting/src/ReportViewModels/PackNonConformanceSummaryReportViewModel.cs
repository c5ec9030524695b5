/*
 * Drives a report of item non-conformance records for a report viewer. It builds a default filter
 * for today and the user's default site, and opens a popup to edit it. Unless the search is
 * cancelled, it sends the search request. When the results are bound, it turns them into three
 * datasets: one row per pack and stock pair, one summary row per record, and a count per reason.
 * The reason counts keep the twenty largest and add an "Others" row for the rest. A private enum
 * supplies the export column order and headers, and focus changes toggle the view's visibility.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Reporting.WinForms;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Infrastructure;
    using Infrastructure.Services;
    using Infrastructure.ViewModels;
    using Infrastructure.ViewModels.ReportData;

    using Common.Enums;
    using Common.Requests.Report;
    using Common.Responses;
    using Common.Responses.Report;
    using Common.TransferObjects;
    using Common.TransferObjects.Report;

    /// <summary>
    /// Exported to MEF under its interface; with KeepAlive false, Prism drops the view from its
    /// region when navigating away, so each visit gets a fresh instance and a fresh common-data
    /// view model.
    /// </summary>
    [Export(typeof(IPackNonConformanceSummaryReportViewModel))]
    [Microsoft.Practices.Prism.Regions.RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackNonConformanceSummaryReportViewModel :
        ReportSearchResultsViewModel<ReportNonConformanceFilterDTO, ReportNonConformanceDTO>,
        IPackNonConformanceSummaryReportViewModel
    {
        #region CONSTRUCTORS

        [ImportingConstructor]
        public PackNonConformanceSummaryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        /// <summary>
        /// A column name that parses as an ExportColumnEnum member takes that member's numeric
        /// value as its position, so Date comes first (0) and NonConformConcessionExpiryDate last
        /// (10); the parse is case-sensitive, and any other name is ordered by the base class.
        /// </summary>
        protected override int ExportColumnOrder(
            string columnName)
        {
            ExportColumnEnum type;
            if (Enum.TryParse(columnName, out type)) return (int)type;

            return base.ExportColumnOrder(columnName);
        }

        /// <summary>
        /// Falls back to the fixed title while ReportCommonDataViewModel is still null, which is
        /// the case until OnNavigatedToView has run.
        /// </summary>
        protected override string GetReportName()
        {
            return this.ReportCommonDataViewModel != null ? 
                this.ReportCommonDataViewModel.ReportTitle : 
                "Item Non Conformance Summary";
        }

        /// <summary>
        /// Every enum member has a case here, so a name that parses to a member returns its own
        /// header; names that don't parse get the base class's header.
        /// </summary>
        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum type;
            if (Enum.TryParse(columnName, out type))
            {
                switch (type)
                {
                    case ExportColumnEnum.NonConformUniqueCode: return "LOG NUMBER";
                    case ExportColumnEnum.NonConformReason: return "REASON";
                    case ExportColumnEnum.Date: return "DATE RAISED";
                    case ExportColumnEnum.UniqueCode: return "ITEM CODE";
                    case ExportColumnEnum.UserCode: return "USER CODE";
                    case ExportColumnEnum.GIAI: return "GIAI";
                    case ExportColumnEnum.Description: return "DESCRIPTION";
                    case ExportColumnEnum.LotNumber: return "LOT NUMBER";
                    case ExportColumnEnum.NonConformConcessionExpiryDate: return "CONCESSION EXPIRY DATE";
                    case ExportColumnEnum.NonConformTargetCompletionDate: return "TARGET COMPLETION DATE";
                    case ExportColumnEnum.RaisedInModule: return "RAISED IN MODULE";
                }
            }
            return base.ExportColumnHeader(columnName);
        }

        public override void OnNavigatedToView(
            Microsoft.Practices.Prism.Regions.NavigationContext navigationContext,
            Action callback)
        {
            // The base navigation runs first, and only then is the common-data view model
            // replaced; BindDataSources uses this object without a null check, so navigation must
            // happen before binding.
            base.OnNavigatedToView(navigationContext, callback);
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Non Conformance Summary");
        }

        protected override void SetFilter()
        {
            // Clearing the cancel flag before the popup opens means a later search goes ahead
            // unless the flag is set back to true; DispatchSearchRequest checks it.
            this.Filter.IsCancelSearch = false;
            // The shared Filter object itself is passed to the popup view, so edits made there
            // land directly on the filter this view model searches with.
            this.NavigateToView(
                "PopupRegion", 
                "PackNonConformanceReportFilterView",
                null,
                this.Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportNonConformanceFilterDTO> callback)
        {
            // Wraps the caller's callback so that DateFrom is set to today on the default filter
            // before it is passed on.
            base.CreateDefaultFilter(filter =>
                {
                    filter.DateFrom = DateTime.Today;
                    callback(filter);
                });
            // These lines run after the base call returns and act on this.Filter: owner and
            // processing sites are each reset to a new list holding only the user's default site,
            // and ad hoc records are excluded.
            this.Filter.OwnerSiteIds = new List<Guid>();
            this.Filter.OwnerSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
            this.Filter.ProcessingSiteIds = new List<Guid>();
            this.Filter.AdhocRecord = FilterExclusionTypeEnum.Exclude;
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);

        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportNonConformanceDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is never invoked,
            // so nothing downstream of it runs for this search.
            if (!this.Filter.IsCancelSearch)
            {
                this.DataService.DispatchRequest<SearchReportNonConformanceRequest, ReportNonConformanceResponse>(
                    new SearchReportNonConformanceRequest { EntityFilter = this.Filter },
                    callback);
            }
        }

        /// <summary>
        /// Builds every dataset from the same Results, then sets the subtitle, the common data and
        /// the record-count parameter.
        /// </summary>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            var localResults = new List<NCLocalViewModel>();
            foreach (var pack in this.Results)
            {
                // A pack with stock lines gives one row per stock line. A pack with a null or
                // empty StockList still gets one row, paired with a newly constructed stock DTO.
                // Example: two packs, one with three stock lines and one with none, give four
                // rows.
                if (pack.StockList != null && pack.StockList.Any())
                {
                    foreach (var stock in pack.StockList)
                    {
                        localResults.Add(new NCLocalViewModel(pack, stock));
                    }
                }
                else
                {
                    localResults.Add(new NCLocalViewModel(pack, new ReportNonConformanceStockDTO()));
                }
            }

            var summary = new List<NCSummaryViewModel>();
            // Unlike the NonConform dataset, this one has exactly one row per result, whatever the
            // stock lines hold.
            foreach (ReportNonConformanceDTO pack in this.Results)
            {
                summary.Add(new NCSummaryViewModel(pack));
            }

            // Groups records by reason text, so two reasons with the same text are counted
            // together even if their reason ids differ.
            var querySummary =
                from p in this.Results
                group p by p.NonConformReason into g
                select new
                {
                    Reason = g.Key,
                    Count = g.Count()
                };

            // increment counts down the slots left for named reasons. Reasons are taken in
            // descending count order, and once twenty are listed, every later reason's count is
            // added to others. Example: 23 reasons give 20 named rows plus an Others row holding
            // the sum of the three smallest counts. OrderByDescending is stable, so reasons with
            // equal counts keep their group order.
            var increment = 20;
            var others = 0;
            var reasonSummary = new List<NCReasonSummaryViewModel>();
            foreach (var summaryItem in querySummary.OrderByDescending(x => x.Count))
            {
                if (increment == 0)
                {
                    others += summaryItem.Count;
                }
                else
                {
                    reasonSummary.Add(new NCReasonSummaryViewModel(
                        summaryItem.Reason, 
                        summaryItem.Count));
                    increment -= 1;
                }
            }

            // With twenty reasons or fewer, others stays zero and no Others row is added.
            if (others > 0)
            {
                reasonSummary.Add(new NCReasonSummaryViewModel(
                    "Others",
                    others));
            }

            this.BindDataSource(reportViewer, "NonConform", localResults);
            this.BindDataSource(reportViewer, "Summary", summary);
            this.BindDataSource(reportViewer, "ReasonSummary", reasonSummary);
            // The second title line is rebuilt from the filter's date and time range on every
            // bind.
            this.ReportCommonDataViewModel.ReportTitleLine2 = this.ReportCommonDataViewModel.SetDateTimeTitle(
                this.Filter.DateFrom,
                this.Filter.DateTo,
                this.Filter.TimeFrom,
                this.Filter.TimeTo,
                false);

            // The report reads its common header data as a one-row dataset.
            var lstAll = new List<ReportCommonDataViewModel>();
            lstAll.Add(this.ReportCommonDataViewModel);
            this.BindDataSource(reportViewer, "ReportData", lstAll);

            // TotalRecords counts non-conformance records, not NonConform rows, which can be more
            // when packs have several stock lines.
            var totalPacksFound = Results.Count;
            var reportParam = new ReportParameter("TotalRecords", totalPacksFound.ToString());
            reportViewer.LocalReport.SetParameters(reportParam);
        }

        public override string Title
        {
            get { return "Report Viewer - Item Non Conformance Summary Report"; }
        }

        public override string ReportName
        {
            get { return "PackNonConformanceSummaryReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            // The base handler runs before the view is shown. On lost focus the order is reversed:
            // hide first, then the base handler.
            base.OnViewGotFocus();
            this.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            this.SetVisibility(false);
            base.OnViewLostFocus();
        }

        #endregion

        #region LocalViewModels

        /// <summary>
        /// A read-only report row for one pack and one stock line. It keeps references to both DTOs
        /// and reads them on every get, so later changes to those DTOs show up in the row. For a
        /// pack without stock lines, the Stock properties return whatever a newly constructed stock
        /// DTO holds.
        /// </summary>
        public sealed class NCLocalViewModel : NotificationObject
        {
            private ReportNonConformanceDTO _pack;
            private ReportNonConformanceStockDTO _stock;

            public NCLocalViewModel(ReportNonConformanceDTO pack, ReportNonConformanceStockDTO stock)
            {
                this._pack = pack;
                this._stock = stock;
            }

            public DateTime Date
            {
                get { return this._pack.Date; }
            }

            public Guid NonConformanceId
            {
                get { return this._pack.Id; }
            }
            
            public string PackCode
            {
                get { return this._pack.UniqueCode; }
            }

            public string PackUserCode
            {
                get { return this._pack.UserCode; }
            }

            public string PackDescription
            {
                get { return this._pack.Description; }
            }

            public string PackGIAI
            {
                get { return this._pack.GIAI; }
            }

            public string PackLotNumber
            {
                get { return this._pack.LotNumber; }
            }

            public string StockCode
            {
                get { return this._stock.UniqueCode; }
            }

            public string StockGIAI
            {
                get { return this._stock.GIAI; }
            }

            public string StockDescription
            {
                get { return this._stock.Description; }
            }

            public long StockQuantity
            {
                get { return this._stock.Quantity; }
            }

            public string OperatorName
            {
                get { return this._pack.OperatorName; }
            }

            public string MachineName
            {
                get { return this._pack.MachineName; }
            }

            public string CycleNumber
            {
                get { return this._pack.CycleNumber; }
            }

            public string NonConformanceCode
            {
                get { return this._pack.NonConformUniqueCode; }
            }

            public string NonConformanceReason
            {
                get { return this._pack.NonConformReason; }
            }

            public string NonConformanceStatus
            {
                get { return this._pack.NonConformStatus; }
            }

            public string NonConformancePackStatus
            {
                get { return this._pack.NonConformPackStatus; }
            }

            public string NonConformancePackNewStatus
            {
                get { return this._pack.NonConformPackNewStatus; }
            }

            public string NonConformanceComment
            {
                get { return this._pack.NonConformComment; }
            }

            public DateTime? SignOffDate
            {
                get { return this._pack.SignOffDate; }
            }

            public string SignOffOperator
            {
                get { return this._pack.SignOffOperator; }
            }

            public string SignOffComment
            {
                get { return this._pack.SignOffComment; }
            }

            public string DefaultTranferPoint
            {
                get { return this._pack.DefaultTransferPoint; }
            }

            public DateTime? NonConformanceTargetDate
            {
                get { return this._pack.NonConformTargetCompletionDate; }
            }

            public DateTime? NonConformanceConcessionExpiryDate
            {
                get { return this._pack.NonConformConcessionExpiryDate; }
            }

            public bool IsActive
            {
                get { return this._pack.IsActive; }
            }

            public string RaisedInModule
            {
                get { return this._pack.RaisedInModule; }
            }
        }

        /// <summary>
        /// Unlike NCLocalViewModel, this row copies its values when it is constructed, so later
        /// changes to the DTO are not seen.
        /// </summary>
        public sealed class NCSummaryViewModel : NotificationObject
        {
            private Guid _moduleId;
            private string _moduleDescription;
            private Int32 _moduleSortOrder;
            private Guid? _theatreId;
            private string _theatreDescription;
            private Guid _reasonId;
            private string _reason;

            public NCSummaryViewModel(ReportNonConformanceDTO pack)
            {
                this._moduleId = pack.ModuleId;
                this._moduleDescription = pack.ModuleDescription;
                this._theatreId = pack.TheatreId;
                this._theatreDescription = pack.TheatreDescription;
                this._reasonId = pack.NonConformReasonId;
                this._reason = pack.NonConformReason;
                // Records with a module get sort order 1, and those whose ModuleId is Guid.Empty
                // get 2, so records with no module sort after the rest.
                this._moduleSortOrder = 1;
                if (this._moduleId == Guid.Empty)
                {
                    this._moduleSortOrder = 2;
                }                
            }

            public Guid ModuleId
            {
                get { return this._moduleId; }
            }

            public string ModuleDescription
            {
                get { return this._moduleDescription; }
            }

            public int ModuleSortOrder
            {
                get { return this._moduleSortOrder; }
            }

            public Guid? TheatreId
            {
                get { return this._theatreId; }
            }

            public string TheatreDescription
            {
                get { return this._theatreDescription; }
            }

            public Guid ReasonId
            {
                get { return this._reasonId; }
            }

            public string Reason
            {
                get { return this._reason; }
            }
         }

        /// <summary>
        /// One row of the reason chart: a reason text and its record count, or the "Others" total
        /// for reasons past the first twenty.
        /// </summary>
        public sealed class NCReasonSummaryViewModel : NotificationObject
        {
            private string _reason;
            private int _quantity;

            public NCReasonSummaryViewModel(string reason, int quantity)
            {
                this._reason = reason;
                this._quantity = quantity;
            }

            public string Reason
            {
                get { return this._reason; }
            }

            public int Quantity
            {
                get { return this._quantity; }
            }
        }
        #endregion

        #region ExportColumns

        /// <summary>
        /// Member names must match the export column names exactly, because both ExportColumnOrder
        /// and ExportColumnHeader parse them. The numeric values set the column positions, so
        /// renaming a member or changing its number changes the export layout.
        /// </summary>
        private enum ExportColumnEnum
        {
            Date = 0,
            UniqueCode = 1,
            GIAI = 2,
            UserCode = 3,
            Description = 4,
            LotNumber = 5,
            NonConformUniqueCode = 6,
            NonConformReason = 7,
            RaisedInModule = 8,
            NonConformTargetCompletionDate = 9,
            NonConformConcessionExpiryDate = 10
        }

        #endregion
    }
}
