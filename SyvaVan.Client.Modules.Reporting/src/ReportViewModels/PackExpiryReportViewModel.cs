/*
 * Drives the item expiry report: it opens a filter popup, sends the filter as a search request
 * through the data service, and feeds the results plus one header-data object into a ReportViewer.
 * The filter's SummaryCount and SummaryGroup choices are read by BindDataSources, which labels the
 * total and grouping columns and writes per-row total and group values onto each result before
 * binding. Export code maps column names to a fixed position and header text through a private
 * enum, falling back to the base class for names it does not handle. OnNavigatedToView replaces
 * ReportCommonDataViewModel, which GetReportName and BindDataSources then read.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under its interface; KeepAlive = false lets Prism remove the view from its
    /// region once it is deactivated rather than keeping it alive.
    /// </summary>
    [Export(typeof(IPackExpiryReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackExpiryReportViewModel : ReportSearchResultsViewModel<ReportPackExpiryFilterDTO, ReportPackExpiryDTO>, IPackExpiryReportViewModel
    {
        /// <summary>
        /// Member names must match the column names passed to ExportColumnOrder and
        /// ExportColumnHeader exactly, since Enum.TryParse here is case-sensitive; each value is
        /// the column's export position, so ExpiresDateDate comes first and ParentCode last at 25,
        /// and renumbering reorders the export.
        /// </summary>
        private enum ExportColumnEnum : int
        {
            ExpiresDateDate = 0,
            ExpiresDateTime = 1,
            LastScanDate = 2,
            UniqueCode = 3,
            UserCode = 4,
            GIAI = 5,
            Description = 6,
            PackItemType = 7,
            PackSpeciality = 8,
            PackCategory = 9,
            IntroducedDate = 10,
            Hospital = 11,
            TransferPoint = 12,
            CostCentre = 13,
            BudgetHolder = 14,
            Level1 = 15,
            Level2 = 16,
            QtyOfInstruments = 17,
            QtyOfComponents = 18,
            TotalContentQuantity = 19,
            OwnerSiteCode = 20,
            CurrentSiteCode = 21,
            Status = 22,
            ParentType = 23,
            ParentName = 24,
            ParentCode = 25
        }

        [ImportingConstructor]
        public PackExpiryReportViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        /// <summary>
        /// A name that parses to the enum returns its value, e.g. "GIAI" gives 5; any other name,
        /// such as "GroupByName", takes the base order.
        /// </summary>
        protected override int ExportColumnOrder(string columnName)
        {
            if (Enum.TryParse(columnName, out ExportColumnEnum columnEnumName))
                return (int)columnEnumName;

            return base.ExportColumnOrder(columnName);
        }

        /// <summary>
        /// The literal title is used only while ReportCommonDataViewModel is null.
        /// </summary>
        protected override string GetReportName()
        {
            return this.ReportCommonDataViewModel != null
                ? this.ReportCommonDataViewModel.ReportTitle
                : "Item Expiry";
        }

        /// <summary>
        /// Three enum members have no case below (GIAI, Description and Hospital), so they reach
        /// the default branch and get the base header, just as names outside the enum do at the
        /// end.
        /// </summary>
        protected override string ExportColumnHeader(string columnName)
        {
            var result = String.Empty;

            if (Enum.TryParse(columnName, out ExportColumnEnum columnEnumName))
            {
                switch (columnEnumName)
                {
                    case ExportColumnEnum.ExpiresDateDate:
                        result = "EXPIRY DATE";
                        break;
                    case ExportColumnEnum.ExpiresDateTime:
                        result = "EXPIRY TIME";
                        break;
                    case ExportColumnEnum.LastScanDate:
                        result = "LAST SCAN DATE";
                        break;
                    case ExportColumnEnum.IntroducedDate:
                        result = "INTRODUCED DATE";
                        break;
                    case ExportColumnEnum.UniqueCode:
                        result = "CODE";
                        break;  
                    case ExportColumnEnum.UserCode:
                        result = "USER CODE";
                        break;  
                    case ExportColumnEnum.PackItemType:
                        result = "ITEM TYPE";
                        break;
                    case ExportColumnEnum.PackSpeciality:
                        result = "SPECIALITY";
                        break;
                    case ExportColumnEnum.PackCategory:
                        result = "CATEGORY";
                        break;
                    case ExportColumnEnum.TransferPoint:
                        result = "TRANSFER POINT";
                        break;
                    case ExportColumnEnum.CostCentre:
                        result = "COST CENTRE";
                        break;
                    case ExportColumnEnum.BudgetHolder:
                        result = "BUDGET HOLDER";
                        break;
                    case ExportColumnEnum.Level1:
                        result = "LEVEL 1";
                        break;
                    case ExportColumnEnum.Level2:
                        result = "LEVEL 2";
                        break;
                    case ExportColumnEnum.QtyOfInstruments:
                        result = "INSTRUMENT COUNT";
                        break;
                    case ExportColumnEnum.QtyOfComponents:
                        result = "COMPONENT COUNT";
                        break;
                    case ExportColumnEnum.TotalContentQuantity:
                        result = "TOTAL COUNT";
                        break;
                     case ExportColumnEnum.OwnerSiteCode:
                        result = "OWNER SITE";
                        break;    
                    case ExportColumnEnum.CurrentSiteCode:
                        result = "CURRENT SITE";
                        break;
                    case ExportColumnEnum.Status:
                        result = "CURRENT POSITION";
                        break;
                    case ExportColumnEnum.ParentType:
                        result = "LOCATION TYPE";
                        break;
                     case ExportColumnEnum.ParentName:
                        result = "LOCATION NAME";
                        break;
                    case ExportColumnEnum.ParentCode:
                        result = "LOCATION CODE";
                        break;
                    default:
                        return base.ExportColumnHeader(columnName);
                }

                return result;
            }

            return base.ExportColumnHeader(columnName);
        }

        /// <summary>
        /// Builds a new sorted collection by TransferPoint, then Description; the default string
        /// comparer puts null TransferPoint values first. Results itself is not reordered, so
        /// BindDataSources binds rows in their received order.
        /// </summary>
        protected override ObservableCollection<ReportPackExpiryDTO> GetResultData()
        {
            return new ObservableCollection<ReportPackExpiryDTO>(this.Results
                    .OrderBy(x => x.TransferPoint)
                    .ThenBy(x => x.Description)
                );
        }

        /// <summary>
        /// The base handler runs first, then a fresh header object titled "Item Expiry" replaces
        /// any earlier one, so each navigation starts with new header labels and title lines.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            this.ReportCommonDataViewModel =
                new Client.Infrastructure.ViewModels.ReportData.ReportCommonDataViewModel("Item Expiry");
        }

        protected override void SetFilter()
        {
            // Clearing the flag re-enables DispatchSearchRequest; the same Filter instance is
            // handed to the popup as its navigation parameter.
            this.Filter.IsCancelSearch = false;
            this.NavigateToView(RegionNames.PopupRegion, "PackExpiryReportFilterView", null, this.Filter);
        }

        /// <summary>
        /// The base creates the filter and calls back with DateFrom set to the start of today; the
        /// site and summary defaults below are then written onto this.Filter.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportPackExpiryFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
                {
                    filter.DateFrom = DateTime.Today;
                    callback(filter);
                });

            // These assignments go on this.Filter after base.CreateDefaultFilter returns, so
            // this.Filter must already be set by then; each site list starts with just the user's
            // default site id.
            this.Filter.OwnerSiteIds = new System.Collections.Generic.List<Guid>();
            this.Filter.OwnerSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
            this.Filter.ProcessingSiteIds = new System.Collections.Generic.List<Guid>();
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
            // Neither default value has its own case in BindDataSources: Packtype_CSSD_Site falls
            // to the Transfer Point grouping and Packs_by_type to the Item Total count taken from
            // TotalContentQuantity.
            this.Filter.SummaryGroup = ReportFilterLookupsEnum.Packtype_CSSD_Site; 
            this.Filter.SummaryCount = ReportFilterLookupsEnum.Packs_by_type;
        }
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackExpiryDTO>> callback)
        {
            // With IsCancelSearch set, no request is sent and the callback is never invoked.
            if (!this.Filter.IsCancelSearch)
                this.DataService.DispatchRequest<SearchReportPackExpiryRequest, ReportPackExpiryResponse>(
                    new SearchReportPackExpiryRequest { EntityFilter = this.Filter }, callback);
        }

        /// <summary>
        /// ReportCommonDataViewModel is dereferenced without a null check, so OnNavigatedToView
        /// must have run first; the header labels are set before the per-row pass so both describe
        /// the same filter choices.
        /// </summary>
        public override void BindDataSources(ReportViewer reportViewer)
        {
            switch (this.Filter.SummaryCount)
            {
                case ReportFilterLookupsEnum.Instruments_by_type_CSSD_Site:
                    ReportCommonDataViewModel.StringTwo = "Inst Total";
                    break;
                case ReportFilterLookupsEnum.Components_by_type_CSSD_Site:
                    ReportCommonDataViewModel.StringTwo = "Comp Total";
                    break;
                default:
                    ReportCommonDataViewModel.StringTwo = "Item Total";
                    break;
            }

            switch (this.Filter.SummaryGroup)
            {
                case ReportFilterLookupsEnum.Hospital:
                    ReportCommonDataViewModel.StringOne =  "Hospital";
                    break;
                case ReportFilterLookupsEnum.Packtype_Level1:
                    ReportCommonDataViewModel.StringOne =  "Level 1";
                    break;
                case ReportFilterLookupsEnum.Packtype_Level2:
                    ReportCommonDataViewModel.StringOne =  "Level 2";
                    break;
                case ReportFilterLookupsEnum.Packtype_CostCentre:
                    ReportCommonDataViewModel.StringOne =  "Cost Centre";
                    break;
                case ReportFilterLookupsEnum.Packtype_BudgetHolder:
                    ReportCommonDataViewModel.StringOne =  "Budget Holder";
                    break;
                default:
                    ReportCommonDataViewModel.StringOne =  "Transfer Point";
                    break;
            }

            // Rows are changed in place, e.g. with Components_by_type_CSSD_Site and Hospital
            // grouping, a row with QtyOfComponents 12 and an empty Hospital gets
            // ReportTotalContent 12, GroupByName "Not Defined" and GroupByType "Hospital"; these
            // values stay on Results after binding.
            foreach (var item in this.Results)
            {
                switch (this.Filter.SummaryCount)
                {
                    case ReportFilterLookupsEnum.Instruments_by_type_CSSD_Site:
                        item.ReportTotalContent = item.QtyOfInstruments;
                        break;
                    case ReportFilterLookupsEnum.Components_by_type_CSSD_Site:
                        item.ReportTotalContent = item.QtyOfComponents;
                        break;
                    default:
                        item.ReportTotalContent = item.TotalContentQuantity;
                        break;
                } 

                // The cases and strings mirror the StringOne switch above, so GroupByType always
                // equals StringOne; a new grouping must be added to both switches.
                switch (this.Filter.SummaryGroup)
                {
                    case ReportFilterLookupsEnum.Hospital:
                        item.GroupByName = String.IsNullOrEmpty(item.Hospital) ? "Not Defined" : item.Hospital;
                        item.GroupByType =  "Hospital";
                        break;
                    case ReportFilterLookupsEnum.Packtype_CostCentre:
                        item.GroupByName = String.IsNullOrEmpty(item.CostCentre) ? "Not Defined" : item.CostCentre;
                        item.GroupByType =  "Cost Centre";
                        break;
                    case ReportFilterLookupsEnum.Packtype_BudgetHolder:
                        item.GroupByName = String.IsNullOrEmpty(item.BudgetHolder) ? "Not Defined" : item.BudgetHolder;
                        item.GroupByType =  "Budget Holder";
                        break;
                    case ReportFilterLookupsEnum.Packtype_Level1:
                        item.GroupByName = String.IsNullOrEmpty(item.Level1) ? "Not Defined" : item.Level1;
                        item.GroupByType =  "Level 1";
                        break;
                    case ReportFilterLookupsEnum.Packtype_Level2:
                        item.GroupByName = String.IsNullOrEmpty(item.Level2) ? "Not Defined" : item.Level2;
                        item.GroupByType =  "Level 2";
                        break;
                    default:
                        item.GroupByName = String.IsNullOrEmpty(item.TransferPoint) ? "Not Defined" : item.TransferPoint;
                        item.GroupByType =  "Transfer Point";
                        break;
                }
            }

            // Binds the mutated Results, in received order rather than the GetResultData order,
            // under the name "Packs".
            this.BindDataSource(reportViewer, "Packs", this.Results);

            // Filter Parameters
            this.ReportCommonDataViewModel.ReportTitleLine2 = this.ReportCommonDataViewModel.SetDateTimeTitle(this.Filter.DateFrom, this.Filter.DateTo, null, null, false);

            // The single header object is wrapped in a one-element list so it can be bound like a
            // row collection under "ReportData".
            var list = new System.Collections.Generic.List<Client.Infrastructure.ViewModels.ReportData.ReportCommonDataViewModel>();

            list.Add(this.ReportCommonDataViewModel);

            this.BindDataSource(reportViewer, "ReportData", list);
        }

        public override string Title
        {
            get { return "Report Viewer - Item Expiry Report"; }
        }

        public override string ReportName
        {
            get { return "PackExpiryReport"; }
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        protected override void OnViewGotFocus()
        {
            // The base handler runs before visibility is switched on; on focus loss the order is
            // reversed, with visibility cleared before the base handler.
            base.OnViewGotFocus();
            this.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            this.SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
