/*
 * Drives the Item Non Conformance History report and its spreadsheet export. The default filter
 * covers today, uses the user's default site as both owner and processing site, and includes ad
 * hoc records. The search request is sent only if the filter is not marked cancelled.
 * BindDataSources reshapes the returned records into three data sets: one row per record and stock
 * item, one summary row per record, and counts per reason capped at twenty reasons plus an Others
 * row. The private ExportColumnEnum sets both the order and the header text of exported columns,
 * and the nested classes are read-only row types that the report binds to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Reporting.WinForms;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IPackNonConformanceHistoryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackNonConformanceHistoryReportViewModel : ReportSearchResultsViewModel<ReportNonConformanceFilterDTO, ReportNonConformanceDTO>, IPackNonConformanceHistoryReportViewModel
    {
        #region Constructors

        [ImportingConstructor]
        public PackNonConformanceHistoryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        #endregion

        #region Base Class Properties and Methods

        /// <summary>
        /// A column name that parses as an ExportColumnEnum member takes that member's declared
        /// position as its order. For example, "Date" gives 3 and "AccountableOperator" gives 20.
        /// The parse is case-sensitive, and any name that fails to parse falls back to the base
        /// ordering.
        /// </summary>
        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum column;
            if (Enum.TryParse(columnName, out column))
            {
                return (int)column;
            }

            return base.ExportColumnOrder(columnName);
        }

        /// <summary>
        /// Maps known column names to upper-case headers, several of which differ from the field
        /// name: NonConformPackStatus becomes ORIGINAL POSITION and UniqueCode becomes ITEM CODE.
        /// Names that do not parse get the base header.
        /// </summary>
        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum column;
            if (Enum.TryParse(columnName, out column))
            {
                switch (column)
                {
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
                    case ExportColumnEnum.PatientImpact: return "PATIENT IMPACT";
                    case ExportColumnEnum.AccountableOperator: return "ACCOUNTABLE OPERATOR";
                    default: return base.ExportColumnHeader(columnName);
                }
            }

            return base.ExportColumnHeader(columnName);
        }

        protected override string GetReportName()
        {
            // Before OnNavigatedToView creates the header model, this returns the same title text
            // that the model is later constructed with.
            return ReportCommonDataViewModel != null ? ReportCommonDataViewModel.ReportTitle : "Item Non Conformance History";
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext,callback);
            // A new header model replaces any earlier one on each navigation, after the base call
            // has run.
            ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Non Conformance History");
        }

        protected override void SetFilter()
        {
            // Clearing the flag first means the search is sent unless the flag is set again before
            // DispatchSearchRequest runs.
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "PackNonConformanceReportFilterView", null, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportNonConformanceFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // Both site lists are replaced with lists holding only the user's default site, and ad
            // hoc records are included by default. These lines act on Filter after the base call
            // returns, so Filter must exist by then.
            Filter.OwnerSiteIds = new List<Guid>();
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.AdhocRecord = FilterExclusionTypeEnum.Include;
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportNonConformanceDTO>> callback)
        {
            // With the cancel flag set, nothing is sent and callback is never called.
            if (!Filter.IsCancelSearch)
                DataService.DispatchRequest<SearchReportNonConformanceRequest, ReportNonConformanceResponse>(new SearchReportNonConformanceRequest { EntityFilter = Filter }, callback);
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // NCSummaryDetails flattens each record into one row per stock item, so a record with
            // three stock items gives three rows.
            var NCSummaryDetails = new List<NCLocalViewModel>();
            var NCSummary = new List<NCSummaryViewModel>();
            foreach (var nc in Results)
            {
                if (nc.StockList != null && nc.StockList.Any())
                    foreach (var stock in nc.StockList)
                        NCSummaryDetails.Add(new NCLocalViewModel(nc, stock));
                else
                    NCSummaryDetails.Add(new NCLocalViewModel(nc, new ReportNonConformanceStockDTO()));

                // NCSummary gets exactly one row per record, whatever its stock count.
                NCSummary.Add(new NCSummaryViewModel(nc));

            }
            // Counts records per reason text. Records with the same text share a group, and a null
            // reason forms its own group.
            var ncReasonSummary =
            Results.GroupBy(p => p.NonConformReason).Select(g => new { Reason = g.Key, Quantity = g.Count() });

            // Only the 20 most frequent reasons get their own row, and the counts of all the rest
            // are summed into one Others row. For example, 23 reasons whose three smallest counts
            // are 2, 1 and 1 give 20 rows plus Others with 4.
            int reasonLimit = 20;
            var reasonOthers = 0;
            var NCReasonSummary = new List<NCReasonSummaryViewModel>();
            // OrderByDescending is stable, so reasons tied at the cutoff keep the order in which
            // their groups first appear in Results, and that order decides which of them reach the
            // top 20.
            foreach (var i in ncReasonSummary.OrderByDescending(x => x.Quantity))
            {
                if (reasonLimit == 0)
                    reasonOthers += i.Quantity;
                else
                {
                    NCReasonSummary.Add(new NCReasonSummaryViewModel(i.Reason, i.Quantity));
                    reasonLimit--;
                }
            }
            // Each group counts at least one record, so Others appears only when there are more
            // than 20 reasons and never shows zero.
            if (reasonOthers > 0)
                NCReasonSummary.Add(new NCReasonSummaryViewModel("Others", reasonOthers));

            BindDataSource(reportViewer, "NonConform", NCSummaryDetails);
            BindDataSource(reportViewer, "Summary", NCSummary);
            BindDataSource(reportViewer, "ReasonSummary", NCReasonSummary);

            // The second title line is built from the filter's date and time range.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, false);
            var reportDataView = new List<ReportCommonDataViewModel>();
            reportDataView.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", reportDataView);

            // TotalRecords counts records, not detail rows, so it is smaller than the NonConform
            // row count whenever a record has more than one stock item.
            var iTotalRecords = Results.Count;
            var parameter = new ReportParameter("TotalRecords", iTotalRecords.ToString());
            reportViewer.LocalReport.SetParameters(parameter);
        }

        public override string Title
        {
            get { return "Report Viewer - Item Non Conformance History Report"; }
        }

        public override string ReportName
        {
            get { return "PackNonConformanceHistoryReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            // Visibility is turned on after the base focus handling, while OnViewLostFocus turns
            // it off before the base handling.
            SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            SetVisibility(false);
            base.OnViewLostFocus();
        }

        #endregion

        #region Nested type: ExportColumnEnum

        /// <summary>
        /// Declaration order is the export column order, because ExportColumnOrder casts a member
        /// to its position. Inserting or moving a member shifts every later column. The blank-line
        /// groups hold the nonconformance fields, the item fields, the sign-off fields, and then
        /// the rest.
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

            PatientImpact,
            AccountableOperator
        }

        #endregion

        #region Nested type: NCLocalViewModel

        /// <summary>
        /// One detail row pairing a record with one of its stock items, so the record fields repeat
        /// on every stock row. It keeps references to both DTOs rather than copies, so each getter
        /// reads the DTO's current value. Neither argument may be null, because the getters
        /// dereference them without checks.
        /// </summary>
        public sealed class NCLocalViewModel : NotificationObject
        {
            private readonly ReportNonConformanceDTO _pack;
            private readonly ReportNonConformanceStockDTO _stock;

            public NCLocalViewModel(ReportNonConformanceDTO pack, ReportNonConformanceStockDTO stock)
            {
                _pack = pack;
                _stock = stock;
            }

            public DateTime Date
            {
                get { return _pack.Date; }
            }

            public Guid NonConformanceId
            {
                get { return _pack.Id; }
            }

            public string PackCode
            {
                get { return _pack.UniqueCode; }
            }

            public string PackUserCode
            {
                get { return _pack.UserCode; }
            }

            public string PackDescription
            {
                get { return _pack.Description; }
            }

            public string PackGIAI
            {
                get { return _pack.GIAI; }
            }

            public string PackLotNumber
            {
                get { return _pack.LotNumber; }
            }

            public string StockCode
            {
                get { return _stock.UniqueCode; }
            }

            public string StockGIAI
            {
                get { return _stock.GIAI; }
            }

            public string StockDescription
            {
                get { return _stock.Description; }
            }

            public long StockQuantity
            {
                get { return _stock.Quantity; }
            }

            public string OperatorName
            {
                get { return _pack.OperatorName; }
            }

            public string MachineName
            {
                get { return _pack.MachineName; }
            }

            public string CycleNumber
            {
                get { return _pack.CycleNumber; }
            }

            public string NonConformanceCode
            {
                get { return _pack.NonConformUniqueCode; }
            }

            public string NonConformanceReason
            {
                get { return _pack.NonConformReason; }
            }

            public string NonConformanceStatus
            {
                get { return _pack.NonConformStatus; }
            }

            public string NonConformancePackStatus
            {
                get { return _pack.NonConformPackStatus;}
            }

            public string NonConformancePackNewStatus
            {
                get { return _pack.NonConformPackNewStatus; }
            }

            public string NonConformanceComment
            {
                get { return _pack.NonConformComment; }
            }

            public DateTime? SignOffDate
            {
                get { return _pack.SignOffDate; }
            }

            public string SignOffOperator
            {
                get { return _pack.SignOffOperator; }
            }

            public string SignOffComment
            {
                get { return _pack.SignOffComment; }
            }

            public string DefaultTranferPoint
            {
                get { return _pack.DefaultTransferPoint; }
            }

            public string AccountableOperator
            {
                get { return _pack.AccountableOperator; }
            }
        }

        #endregion

        #region Nested type: NCReasonSummaryViewModel

        /// <summary>
        /// Immutable reason and count pair for the ReasonSummary data set. The Others row uses the
        /// same type.
        /// </summary>
        public sealed class NCReasonSummaryViewModel : NotificationObject
        {
            private readonly string _reason;
            private readonly int _quantity;

            public NCReasonSummaryViewModel(string reason, int quantity)
            {
                _reason = reason;
                _quantity = quantity;
            }

            public string Reason
            {
                get { return _reason; }
            }

            public int Quantity
            {
                get { return _quantity; }
            }
        }

        #endregion

        #region Nested type: NCSummaryViewModel

        /// <summary>
        /// Unlike NCLocalViewModel, this copies the module, theatre and reason values at
        /// construction, so later changes to the DTO do not show here.
        /// </summary>
        public sealed class NCSummaryViewModel : NotificationObject
        {
            private readonly Guid _moduleId;
            private readonly string _moduleDescription;
            private readonly int _moduleSortOrder;
            private readonly Guid? _theatreId;
            private readonly string _theatreDescription;
            private readonly Guid _reasonId;
            private readonly string _reason;

            public NCSummaryViewModel(ReportNonConformanceDTO pack)
            {
                _moduleId = pack.ModuleId;
                _moduleDescription = pack.ModuleDescription;
                _theatreId = pack.TheatreId;
                _theatreDescription = pack.TheatreDescription;
                _reasonId = pack.NonConformReasonId;
                _reason = pack.NonConformReason;
                // Sort order is 1 for records with a module and 2 when ModuleId is Guid.Empty, so
                // ordering by ModuleSortOrder puts records without a module after all the others.
                _moduleSortOrder = 1;

                if (_moduleId == Guid.Empty)
                {
                    _moduleSortOrder = 2;
                }
            }

            public Guid ModuleId
            {
                get { return _moduleId; }
            }

            public string ModuleDescription
            {
                get { return _moduleDescription; }
            }
            public int ModuleSortOrder
            {
                get { return _moduleSortOrder; }
            }

            public Guid? TheatreId
            {
                get { return _theatreId; }
            }

            public string TheatreDescription
            {
                get { return _theatreDescription; }
            }

            public Guid ReasonId
            {
                get { return _reasonId; }
            }

            public string Reason
            {
                get { return _reason; }
            }
        }

        #endregion
    }
}
