/*
 * Produces the Despatch Production Summary report. A search request built from a date-based filter
 * returns DTOs, each carrying lists of per-type counts. These are flattened into one local row per
 * summary group and item type, then either bound to a ReportViewer or pivoted into a DataTable.
 * BindDataSources sets the column labels from the filter and overwrites each result's
 * SummaryGroupName, and both outputs group by that field. CreateLocalViewModelFromDTO is the
 * shared flattening step. It merges type entries that share a group name and lookup description,
 * and writes one group Id onto every DTO in a group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;

using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;

using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// KeepAlive = false tells Prism to remove this view model from its region when it is
    /// deactivated instead of keeping it alive.
    /// </summary>
    [RegionMemberLifetime(KeepAlive = false)]
    [Export(typeof(IDespatchProductionSummaryReportViewModel))]
    public sealed class DespatchProductionSummaryReportViewModel : ReportSearchResultsViewModel<ReportDespatchProductionSummaryFilterDTO, ReportDespatchProductionSummaryDTO>, IDespatchProductionSummaryReportViewModel
    {
        /// <summary>
        /// Rows bound to the report as the "TransferPoints" data source; each BindDataSources call
        /// rebuilds them.
        /// </summary>
        private List<DPSLocalViewModel> _transferPoints = new List<DPSLocalViewModel>();


        [ImportingConstructor]
        public DespatchProductionSummaryReportViewModel(IAuthorizationService ass)
            : base(ass)
        {
        }

        /// <summary>
        /// Pivots the results into one row per summary group. The fixed columns come first
        /// (ordinals 0 to 5), followed by one integer column per item type holding that type's
        /// count for the group.
        /// </summary>
        protected override DataTable GetDataTable()
        {
            bool includeCompRatingCol = SettingService.GetBooleanSetting(SettingEnum.ComplexityRatingVisible);
            bool includedSummaryGroup = false;
            
            // The "TP Cost Centre" column survives only when grouping by transfer point; for any
            // other grouping it is dropped at the end.
            if (Filter.SummaryGroup == ReportFilterLookupsEnum.TransferPoint)
            {
                includedSummaryGroup = true;
            }
            
            DataTable dataTable = new DataTable("DespatchProductionSummary");

            Type intType = Type.GetType("System.Int32");
            Type decimalType = Type.GetType("System.Decimal");

            // The loop and index writes below depend on this column order: 0 group name, 1 cost
            // centre, 2 total count, 3 the count chosen by SummaryCount, 4 cost, 5 complexity
            // rating.
            dataTable.Columns.Add(ReportCommonDataViewModel.StringOne);
            dataTable.Columns.Add("TP Cost Centre");
            dataTable.Columns.Add("Total Count", intType);
            dataTable.Columns.Add(ReportCommonDataViewModel.StringTwo, intType);
            dataTable.Columns.Add("Total Cost", decimalType);
            dataTable.Columns.Add("Total Complexity Rating", intType);

            // With IncludeAllItemTypes, zero-count types are merged in too, so they still get a
            // column filled with 0.
            var localReportViewModel = CreateLocalViewModelFromDTO(Results.ToList(), Filter.IncludeAllItemTypes);

            //area for holding the types of TPs
            foreach (var item in localReportViewModel.OrderBy(x => x.ExportDescription).Select(x => x.ExportDescription).Distinct())
            {
                // Type columns are added in alphabetical order of description, starting at ordinal
                // 6.
                dataTable.Columns.Add(item, intType);
            }

            int columnsCount = dataTable.Columns.Count;

            //area for holding the data
            foreach (var item in localReportViewModel.OrderBy(x => x.SummaryGroupName).Select(x => x.SummaryGroupName).Distinct())
            {
                // Every cell starts at zero, so the parse-and-add steps below always have a number
                // to parse.
                object[] row = new object[columnsCount];

                for (int x = 0; x < columnsCount; x++)
                {
                    switch (x)
                    {
                        case 0:
                            // A null group name is shown as "none". The Where below still matches
                            // the entries whose name is null, because item stays null there.
                            row[x] = item ?? "none";
                            break;
                        case 3:
                            row[x] = 0M;
                            break;
                        default:
                            row[x] = 0;
                            break;
                    }
                }

                // Sums every local entry of this group into the row. For example, entries "X"
                // (count 3, cost 1.5) and "Y" (count 2, cost 2.25) give Total Count 5, cost 3.75,
                // X column 3 and Y column 2.
                foreach (var viewModel in localReportViewModel.Where(x => x.SummaryGroupName == item))
                {
                    // Each entry overwrites this cell, so the cost centre of the last entry in the
                    // group is the one kept.
                    row[1] = viewModel.CostCentre;
                    row[2] = int.Parse(row[2].ToString()) + viewModel.Count;
                    row[3] = int.Parse(row[3].ToString()) + viewModel.TotalItem;
                    // Cost is summed as a decimal. Just before the row is added it becomes a
                    // string with two decimals and no forced leading zero, e.g. 3.75 becomes
                    // "3.75" and 0.5 becomes ".50".
                    row[4] = decimal.Parse(row[4].ToString()) + viewModel.TotalCost;
                    row[5] = int.Parse(row[5].ToString()) + viewModel.TotalComplexityRating;

                    // ExportDescription equals LookupDescription, so this finds the type column
                    // created above by name.
                    int xIndex = dataTable.Columns[viewModel.ExportDescription].Ordinal;
                    row[xIndex] = int.Parse(row[xIndex].ToString()) + viewModel.Count;
                }

                //format to two dp
                row[4] = string.Format("{0:.00}", row[4]);
                dataTable.Rows.Add(row);
            }

            //remove unrequired Colomns optionally
            if (!includeCompRatingCol) { dataTable.Columns.RemoveAt(5); }
            // Column 5 is removed before column 1. Removing column 1 first would shift complexity
            // down to ordinal 4.
            if (!includedSummaryGroup) { dataTable.Columns.RemoveAt(1); }

            return dataTable;
        }

        /// <summary>
        /// The common header data is recreated after the base navigation, which also resets the
        /// StringOne and StringTwo labels that BindDataSources sets later.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            ReportCommonDataViewModel = new ReportCommonDataViewModel("Despatch Production Summary");
        }

        /// <summary>
        /// Clears the cancel flag before opening the filter popup, so that a search can be
        /// dispatched unless the popup sets the flag again.
        /// </summary>
        protected override void SetFilter()
        {
            Filter.IsCancelSearch = false;
            NavigateToView("PopupRegion", "DespatchProductionSummaryReportFilterView", null, Filter);
        }

        /// <summary>
        /// The callback receives a filter dated today, with time independent of date. The site,
        /// grouping and count defaults are then set on the Filter property: the user's default
        /// site, grouping by transfer point, counting by items.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportDespatchProductionSummaryFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback(filter);
            });

            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            Filter.SummaryGroup = ReportFilterLookupsEnum.TransferPoint;
            Filter.SummaryCount = ReportFilterLookupsEnum.ItemCount;
        }

        protected override void DispatchSearchRequest(System.Action<SearchEntityResponse<ReportDespatchProductionSummaryDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is not invoked.
            if (!Filter.IsCancelSearch)
                DataService.DispatchRequest<GetReportDespatchProductionSummaryRequest, ReportDespatchProductionSummaryResponse>(new GetReportDespatchProductionSummaryRequest { EntityFilter = Filter }, callback);
        }

        /// <summary>
        /// Maps the chosen grouping and count type onto column labels and onto each result's
        /// SummaryGroupName. It then builds the row list, caps the number of type columns, and sets
        /// the report parameters and both data sources.
        /// </summary>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            bool hideTransferPoint = true;
            // Holds the value for the "HideComplexityRating" parameter, so true here means the
            // column is hidden.
            bool includeCompRatingCol = !SettingService.GetBooleanSetting(SettingEnum.ComplexityRatingVisible);

            switch (Filter.SummaryGroup)
            {
                case ReportFilterLookupsEnum.Level1:
                    ReportCommonDataViewModel.StringOne = "Level 1";
                    foreach (var rp in Results)
                    {
                        rp.SummaryGroupName = rp.Level1Name;
                    }
                    break;

                case ReportFilterLookupsEnum.Level2:
                    ReportCommonDataViewModel.StringOne = "Level 2";
                    foreach (var rp in Results)
                    {
                        rp.SummaryGroupName = rp.Level2Name;
                    }
                    break;

                case ReportFilterLookupsEnum.CostCentre:
                    ReportCommonDataViewModel.StringOne = "Cost Centre";
                    foreach (var rp in Results)
                    {
                        rp.SummaryGroupName = rp.CostCentreName;
                    }
                    break;

                case ReportFilterLookupsEnum.BudgetHolder:
                    ReportCommonDataViewModel.StringOne = "Budget Holder";
                    foreach (var rp in Results)
                    {
                        rp.SummaryGroupName = rp.BudgetHolderName;
                    }
                    break;

                // TransferPoint and any unlisted grouping fall through to here. This is the only
                // case that leaves the cost centre visible.
                default:
                    ReportCommonDataViewModel.StringOne = "Transfer Point";
                    foreach (var rp in Results)
                    {
                        rp.SummaryGroupName = rp.TransferPointName;
                    }
                    hideTransferPoint = false;
                    break;
            }

            switch (Filter.SummaryCount)
            {
                case ReportFilterLookupsEnum.TotalInstruments:
                    ReportCommonDataViewModel.StringTwo = "Inst Total";
                    break;

                case ReportFilterLookupsEnum.TotalComponents:
                    ReportCommonDataViewModel.StringTwo = "Comp Total";
                    break;

                case ReportFilterLookupsEnum.ItemCount:
                default:
                    ReportCommonDataViewModel.StringTwo = "Item Total";
                    break;
            }

            // Zero-count types are never included in the bound rows, regardless of
            // IncludeAllItemTypes.
            _transferPoints = CreateLocalViewModelFromDTO(Results.ToList(), false);

            const int maxLookupsToShow = 10;

            // Caps the report at ten type descriptions. With twelve, the nine with the largest
            // summed Count keep their own description, and the remaining three are folded into a
            // single null-description bucket.
            if (_transferPoints.GroupBy(x => x.LookupDescription).Count() > maxLookupsToShow)
            {
                var lookupsToGoOnReport =
                    _transferPoints.GroupBy(transferPoint => transferPoint.LookupDescription)
                        .OrderByDescending(transferPoint => transferPoint.Sum(t => t.Count)).Take(maxLookupsToShow - 1)
                        .ToList();

                _transferPoints = _transferPoints.Select(transferPoint =>
                {
                    // For a folded entry, its Count is added to OtherCount and its description is
                    // cleared, so that all folded entries group under the null key.
                    if (!lookupsToGoOnReport.Any(t => t.Key == transferPoint.LookupDescription))
                    {
                        transferPoint.OtherCount += transferPoint.Count;
                        transferPoint.LookupDescription = null;
                    }
                    return transferPoint;
                }).ToList();
            }
            else if(Filter.IncludeAllItemTypes)
            {
                var tp = _transferPoints.GroupBy(transferPoint => transferPoint.LookupDescription)
                                .Where(x => x.Sum(t => t.Count) == 0).ToList();
            }

            // The parameter value is the bool's string form, "True" or "False"; it is true for
            // every grouping except transfer point.
            var reportParameter = new ReportParameter("hideCostCentre", hideTransferPoint.ToString());

            reportViewer.LocalReport.SetParameters(reportParameter);

            if (SettingService.GetBooleanSetting(SettingEnum.ComplexityRatingVisible))
            {
                includeCompRatingCol = false;
            }

            // Resolves to "True" only when the complexity rating setting is off.
            var rp2 = new ReportParameter("HideComplexityRating", includeCompRatingCol.ToString());

            reportViewer.LocalReport.SetParameters(rp2);

            // Binding happens after the cap above, so the report sees the folded descriptions.
            BindDataSource(reportViewer, "TransferPoints", _transferPoints);

            // The second title line is built from the filter's date and time range.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom,
                Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);

            List<ReportCommonDataViewModel> reportCommonDataViewModelList = new List<ReportCommonDataViewModel>();

            reportCommonDataViewModelList.Add(ReportCommonDataViewModel);

            // The report expects a list, so the single header object is wrapped in a one-element
            // list.
            BindDataSource(reportViewer, "ReportData", reportCommonDataViewModelList);
        }

        public override string Title
        {
            get { return "Report Viewer - Despatch Production Summary Report"; }
        }

        public override string ReportName
        {
            get { return "DespatchProductionSummaryReport"; }
        }

        #region View Events
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            this.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            this.SetVisibility(false);

            base.OnViewLostFocus();
        }
        #endregion View Events

        /// <summary>
        /// Returns one entry per (SummaryGroupName, LookupDescription) pair. A repeated pair adds
        /// its type's values into the existing entry, so two DTOs for the same group that each have
        /// "Tray" with quantities 4 and 6 yield one entry with Count 10. The lookup scans the whole
        /// list for every type, so the cost grows with the square of the row count.
        /// </summary>
        private List<DPSLocalViewModel> CreateLocalViewModelFromDTO(List<ReportDespatchProductionSummaryDTO> dto, bool includeZeroCountResults)
        {
            List<DPSLocalViewModel> localViewModel = new List<DPSLocalViewModel>();

            foreach (var report in dto)
            {
                var dtoType = report.TypeList.ToList();

                if (includeZeroCountResults)
                {
                    dtoType.AddRange(report.ZeroCountTypeList);
                }

                foreach (var type in dtoType)
                {
                    //search for existing result to be matched against
                    var result = localViewModel.FirstOrDefault(x => x.SummaryGroupName == report.SummaryGroupName && x.LookupDescription == type.LookupDescription);


                    //if result is null then it is the first one to be added to the viewmodel
                    if (result == null)
                    {
                        //create a new entry within the view model and add it to the collection
                        var newViewMOdel = new DPSLocalViewModel(report, type, Filter.SummaryCount);

                        //find existing matching SummaryGroupName and set to it as all will have the same Group ID
                        var existingGroupId = localViewModel.FirstOrDefault(x => x.SummaryGroupName == report.SummaryGroupName);
                        // The first entry of a group keeps its own DTO Id. Every later new entry
                        // in that group writes that Id into its own DTO, so all of the group's
                        // rows share one Id.
                        if (existingGroupId != null)
                        {
                            newViewMOdel.SetGroupingId(existingGroupId.Id);
                        }

                        localViewModel.Add(newViewMOdel);
                    }
                    else
                    {
                        //update the viewmodel with new dto values
                        result.UpdateModelPropertyValues(type);
                    }
                }
            }

            return localViewModel;
        }

        /// <summary>
        /// A mutable row holding per-type totals for one summary group. Its identity and name
        /// fields read straight through to the DTO it wraps.
        /// </summary>
        public sealed class DPSLocalViewModel : NotificationObject
        {
            private ReportDespatchProductionSummaryDTO _model;
            private ReportFilterLookupsEnum _itemCountType;

            private string _lookupDescription;
            private string _exportDescription;
            private long _count;
            private long _otherCount;
            private decimal _totalCost;
            private long _totalItem;
            private int _totalComplexityRating;


            /// <summary>
            /// Id, SummaryGroupName, TransferPoint and CostCentre read live from the wrapped DTO,
            /// so changes to that DTO, including SetGroupingId, show here at once.
            /// </summary>
            public Guid Id { get { return _model.Id; } }

            public string SummaryGroupName { get { return _model.SummaryGroupName; } }

            public string TransferPoint { get { return _model.TransferPointName; } }

            public string CostCentre { get { return _model.CostCentreName; } }

            public string LookupDescription { get { return _lookupDescription; } set { _lookupDescription = value; } }

            public string ExportDescription { get { return _exportDescription; } set { _exportDescription = value; } }

            public long Count { get { return _count; } set { _count = value; } }

            public long OtherCount { get { return _otherCount; } set { _otherCount = value; } }

            public decimal TotalCost { get { return _totalCost; } set { _totalCost = value; } }

            public long TotalItem { get { return _totalItem; } set { _totalItem = value; } }

            public int TotalComplexityRating { get { return _totalComplexityRating; } set { _totalComplexityRating = value; } }


            /// <summary>
            /// Values start at zero, so the first type passed in sets the initial totals.
            /// </summary>
            public DPSLocalViewModel(ReportDespatchProductionSummaryDTO model, ReportDespatchProductionSummaryTypeDTO type, ReportFilterLookupsEnum itemCountType)
            {
                _model = model;
                _itemCountType = itemCountType;

                UpdateModelPropertyValues(type);
            }

            /// <summary>
            /// This writes into the shared result DTO, so the Id change persists in Results after
            /// this list is discarded.
            /// </summary>
            public void SetGroupingId(Guid id)
            {
                _model.Id = id;
            }

            /// <summary>
            /// Replaces the descriptions and adds the type's quantity, cost and complexity to the
            /// running sums; returns the same instance.
            /// </summary>
            public DPSLocalViewModel UpdateModelPropertyValues(ReportDespatchProductionSummaryTypeDTO type)
            {
                _lookupDescription = type.LookupDescription;
                ExportDescription = type.LookupDescription;
                _count += type.Quantity;
                _totalCost += type.Cost;
                _totalComplexityRating += type.ComplexityRating;

                // The source of TotalItem is fixed by the count type captured at construction:
                // instruments, components, or plain items for any other value.
                switch (_itemCountType)
                {
                    case ReportFilterLookupsEnum.TotalInstruments:
                        _totalItem += type.TotalInstruments;
                        break;
                    case ReportFilterLookupsEnum.TotalComponents:
                        _totalItem += type.TotalComponents;
                        break;
                    default:
                        _totalItem += type.TotalItem;
                        break;
                }

                return this;
            }
        }
    }
}
