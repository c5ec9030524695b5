/*
 * Runs the Wash Area report of department return items by location, in a plain form and a summary
 * form. Which form is shown depends on the "ReportName" value read from the navigation context.
 * That value sets the title and is also returned as ReportName, so it is null until the view is
 * navigated to. The default filter starts at today, treats time as independent of date and is
 * limited to the user's default site. The filter popup is opened with IsExportable set, and a
 * search request is sent only if the search was not cancelled. The results are then bound to a
 * ReportViewer along with one row of title data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Requests;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using Microsoft.Reporting.WinForms;
using Microsoft.Practices.Prism;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    [Export(typeof(IWashAreaReturnsByLocationReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WashAreaReturnsByLocationReportViewModel : ReportSearchResultsViewModel<ReportWashAreaReturnsPackFilterDTO, ReportWashAreaReturnsPackDTO>, IWashAreaReturnsByLocationReportViewModel
    {
        /// <summary>
        /// The order of the members is the export column order, because ExportColumnOrder returns
        /// each member's underlying value: TransferPointName is 0 and PatientId is 11.
        /// </summary>
        private enum ExportColumnEnum
        {
            TransferPointName,
            CostCentreName,
            Date,
            OperatorName,
            UniqueCode,
            UserCode,
            GIAI,
            Description,
            LotNumber,
            Quantity,
            ItemQty,
            PatientId
        }

        /// <summary>
        /// Holds the report name from the navigation context; it stays null until OnNavigatedToView
        /// runs.
        /// </summary>
        private string _reportName;

        [ImportingConstructor]
        public WashAreaReturnsByLocationReportViewModel(IAuthorizationService ass)
            : base(ass)
        { }

        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum column;

            // The lookup is case-sensitive, and numeric strings also parse. Any other name is sent
            // to the base class.
            if(Enum.TryParse<ExportColumnEnum>(columnName, out column))
            {
                return (int)column;
            }

            return base.ExportColumnOrder(columnName);
        }

        protected override string GetReportName()
        {
            if(ReportCommonDataViewModel != null)
                return ReportCommonDataViewModel.ReportTitle;

            return "Department Return Items By Location";
        }

        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum column;
            if (Enum.TryParse<ExportColumnEnum>(columnName, out column))
            {
                // All twelve enum members are mapped, so the base header is used only for unparsed
                // names or undefined numbers.
                switch (column)
                {

                    case ExportColumnEnum.Date:
                        return "DATE RETURNED";
                    case ExportColumnEnum.OperatorName:
                        return "OPERATOR";
                    case ExportColumnEnum.UniqueCode:
                        return "CODE";
                    case ExportColumnEnum.UserCode:
                        return "USER CODE";
                    case ExportColumnEnum.GIAI:
                        return "GIAI";
                    case ExportColumnEnum.Description:
                        return "DESCRIPTION";
                    case ExportColumnEnum.LotNumber:
                        return "LOT";
                    case ExportColumnEnum.TransferPointName:
                        return "RETURN LOCATION";
                    case ExportColumnEnum.CostCentreName:
                        return "COST CENTRE";
                    case ExportColumnEnum.Quantity:
                        return "QUANTITY";
                    case ExportColumnEnum.ItemQty:
                        return "ITEM QTY";
                    case ExportColumnEnum.PatientId:
                        return "PATIENT ID";
                }
            }
            return base.ExportColumnHeader(columnName);
        }

        protected override ObservableCollection<ReportWashAreaReturnsPackDTO> GetResultData()
        {
            // Rows are sorted by return location, then cost centre, date and item code. The sort
            // is stable, so rows that tie on every key keep their order in Results.
            return new ObservableCollection<ReportWashAreaReturnsPackDTO>(
                Results.OrderBy(x => x.TransferPointName)
                        .ThenBy(x => x.CostCentreName)
                        .ThenBy(x => x.Date)
                        .ThenBy(x => x.UniqueCode));
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The name is read before the base call. Any value other than the exact grouped name,
            // including null, gets the plain title.
            _reportName = GetValueFromContext("ReportName");
            base.OnNavigatedToView(navigationContext, callback);
            if(_reportName == "WashAreaReturnsByLocationGroupedReport")
            {
                ReportCommonDataViewModel = new ReportCommonDataViewModel("Wash Area - Department Return Items By Location Summary");
            }
            else
            {
                ReportCommonDataViewModel = new ReportCommonDataViewModel("Wash Area - Department Return Items By Location");
            }
        }

        protected override void SetFilter()
        {
            Filter.IsCancelSearch = false;
            // true.ToString() gives "True", which is the value the popup receives for
            // IsExportable.
            UriQuery query = new UriQuery();
            query.Add("IsExportable", true.ToString());
            NavigateToView("PopupRegion", "WashAreaReturnsPackReportFilterView", query, Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportWashAreaReturnsPackFilterDTO> callback)
        {
            base.CreateDefaultFilter(filter =>
            {
                filter.DateFrom = DateTime.Today;
                // The two time flags are set as a pair. IsTimeLinkedToDate is passed later to the
                // date-time title, so its default here is false.
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback.Invoke(filter);
            });
            
            // This runs after the base call and replaces any site list with one that holds only
            // the user's default site.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportWashAreaReturnsPackDTO>> callback)
        {
            // A cancelled search sends no request and never invokes the callback.
            if(!Filter.IsCancelSearch)
            {
                DataService.DispatchRequest<SearchReportWashAreaReturnsPackRequest, ReportWashAreaReturnsPackResponse>(
                    new SearchReportWashAreaReturnsPackRequest
                    {
                        EntityFilter = Filter
                    }, callback);
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // Results is bound in the order it arrived, not in the sorted order from
            // GetResultData.
            BindDataSource(reportViewer, "Packs", Results);

            // Unlike the content report, this call passes the filter's own time-linking flag.
            ReportCommonDataViewModel.ReportTitleLine2 = ReportCommonDataViewModel.SetDateTimeTitle(Filter.DateFrom, Filter.DateTo, Filter.TimeFrom, Filter.TimeTo, Filter.IsTimeLinkedToDate);

            // The title data is bound as a one-element list under "ReportData".
            var reportData = new List<ReportCommonDataViewModel>();
            reportData.Add(ReportCommonDataViewModel);
            BindDataSource(reportViewer, "ReportData", reportData);
        }

        public override string Title
        {
            get { return "Report Viewer - Wash Area - Department Return Items By Location Report"; }
        }

        /// <summary>
        /// This returns the name taken from navigation, so the same view model serves both the
        /// grouped and the plain report.
        /// </summary>
        public override string ReportName
        {
            get { return _reportName; }
        }


        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// Visibility is turned on after the base focus handling; on focus loss it is turned off
        /// before the base runs.
        /// </summary>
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
    }
}
