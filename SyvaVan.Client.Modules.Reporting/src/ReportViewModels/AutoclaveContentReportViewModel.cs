/*
 * View model for the autoclave content history report. A default filter starts at today for the
 * user's default site. SetFilter opens the filter popup on that same filter object.
 * DispatchSearchRequest sends one of two request types unless the search was cancelled.
 * BindDataSources sorts the returned rows and binds them to the ReportViewer with a summary object
 * holding net quantity totals and a date-range title line. A private enum maps export column names
 * to their order and header text, and the focus handlers show or hide the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Reporting.WinForms;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// The <c>AutoclaveContentReportViewModel</c> class.
    /// </summary>
    [Export(typeof(IAutoclaveContentReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AutoclaveContentReportViewModel : ReportSearchResultsViewModel<ReportAutoclaveContentFilterDTO, ReportAutoclaveContentDTO>, IAutoclaveContentReportViewModel
    {
        /// <summary>
        /// Members are matched by name against export column names through Enum.TryParse, so each
        /// member name must equal a column name exactly. Declaration order sets the export
        /// position: AutoclaveName is 0, LotNumber is 9 and Notes is 14.
        /// </summary>
        private enum ExportColumnEnum
        {
            AutoclaveName,
            AutoclaveCycle,
            Date,
            OperatorName,
            ItemType,
            UniqueCode,
            UserCode,
            GIAI,
            Description,
            LotNumber,
            LoadStatus,
            ResultText,
            Quantity,
            ItemQty,
            Notes
        }

        [ImportingConstructor]
        public AutoclaveContentReportViewModel(IAuthorizationService ass) : base(ass)
        {
        }

        /// <summary>
        /// A column whose name parses to a member gets that member's ordinal, so "ItemType" gets 4.
        /// Any other column falls back to the base ordering.
        /// </summary>
        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum value;

            if (Enum.TryParse(columnName, out value))
            {
                return (int)value;
            }

            return base.ExportColumnOrder(columnName);
        }

        /// <summary>
        /// The fallback title is used only while no summary object exists, which is before
        /// navigation creates one.
        /// </summary>
        protected override string GetReportName()
        {
            if (ReportCommonDataViewModel != null)
            {
                return (ReportCommonDataViewModel.ReportTitle);
            }

            return "Autoclave Content History";
        }

        /// <summary>
        /// The TryParse overload used here is case-sensitive, so a column named "date" misses the
        /// enum and takes the base header instead of "DATE RAISED".
        /// </summary>
        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum value;

            if (Enum.TryParse(columnName, out value))
            {
                switch (value)
                {
                    case ExportColumnEnum.Date:
                        return "DATE RAISED";                        
                    case ExportColumnEnum.AutoclaveName:
                        return "AUTOCLAVE";
                    case ExportColumnEnum.AutoclaveCycle:
                        return "CYCLE";
                    case ExportColumnEnum.LoadStatus:
                        return "STATUS";
                    case ExportColumnEnum.ResultText:
                        return "RESULT";
                    case ExportColumnEnum.OperatorName:
                        return "OPERATOR";
                    case ExportColumnEnum.ItemType:
                        return "TYPE";
                    case ExportColumnEnum.UniqueCode:
                        return "ITEM CODE";
                    case ExportColumnEnum.UserCode:
                        return "ITEM USER CODE";
                    case ExportColumnEnum.GIAI:
                        return "ITEM GIAI";
                    case ExportColumnEnum.Description:
                        return "ITEM DESCRIPTION";
                    case ExportColumnEnum.Quantity:
                        return "QUANTITY";
                    case ExportColumnEnum.ItemQty:
                        return "CONTENT QUANTITY";
                    case ExportColumnEnum.LotNumber:
                        return "LOT";
                    case ExportColumnEnum.Notes:
                        return "NOTES";
                }
            }
            return base.ExportColumnHeader(columnName);
        }

        /// <summary>
        /// The sort order is autoclave name, then cycle, then Type descending, then description,
        /// lot and date. BindDataSources repeats this exact chain, so both must be changed
        /// together.
        /// </summary>
        protected override System.Collections.ObjectModel.ObservableCollection<ReportAutoclaveContentDTO> GetResultData()
        {
            return new System.Collections.ObjectModel.ObservableCollection<ReportAutoclaveContentDTO>(Results.OrderBy(x => x.AutoclaveName).ThenBy(x => x.AutoclaveCycle).ThenByDescending(x => x.Type).ThenBy(x => x.Description).ThenBy(x => x.LotNumber).ThenBy(x => x.Date));
        }

        /// <summary>
        /// The base navigation runs first, and only then is the summary object replaced with a
        /// fresh one. Any title or totals left from an earlier visit are discarded.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Autoclave Area - Autoclave Content History");
        }

        /// <summary>
        /// The cancel flag is cleared before the popup opens so that a search can run afterwards.
        /// The popup receives the live Filter instance rather than a copy, and
        /// DispatchSearchRequest reads the flag from that instance.
        /// </summary>
        protected override void SetFilter()
        {
            this.Filter.IsCancelSearch = false;
            this.NavigateToView("PopupRegion", "AutoclaveContentReportFilterView", null, this.Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportAutoclaveContentFilterDTO> callback)
        {
            // The base supplies the filter through the callback; DateFrom is set before the
            // callback is passed the filter, so the default search starts from the start of today.
            base.CreateDefaultFilter((filter) =>
                {
                    filter.DateFrom = DateTime.Today;
                    callback(filter);
                });
            // This runs after the base call returns. It replaces any site list on the filter with
            // a new list holding only the user's default site location.
            this.Filter.ProcessingSiteIds = new List<Guid>();
            this.Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
        }

        /// <summary>
        /// When IsCancelSearch is set, nothing is sent and the callback is never called.
        /// UseOriginalRequest chooses between the two request types. Both hand the callback on as
        /// an Action of ReportAutoclaveContentResponse.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportAutoclaveContentDTO>> callback)
        {
            if (!this.Filter.IsCancelSearch)
            {
                if (this.Filter.UseOriginalRequest)
                {
                    this.DataService.DispatchRequest(new SearchReportAutoclaveContentRequest() { EntityFilter = this.Filter }, (Action<ReportAutoclaveContentResponse>)callback);
                }
                else
                {
                    this.DataService.DispatchRequest(new SearchReportAutoclaveContentViewRequest() { EntityFilter = this.Filter }, (Action<ReportAutoclaveContentResponse>)callback);
                }
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The rows are ordered the same way as in GetResultData and bound to the report's
            // "Contents" data source.
            List<ReportAutoclaveContentDTO> results = this.Results.OrderBy(x => x.AutoclaveName).ThenBy(x => x.AutoclaveCycle).ThenByDescending(x => x.Type).ThenBy(x => x.Description).ThenBy(x => x.LotNumber).ThenBy(x => x.Date).ToList();
            this.BindDataSource(reportViewer, "Contents", results);
            // With no IsLoad filter, each total is a net figure: rows flagged IsLoad are added and
            // rows flagged IsCancel are subtracted. For example, load rows with Quantity 5 and 3
            // and a cancel row with Quantity 2 give QuantityOne 6. A row with neither flag counts
            // in neither sum.
            if (this.Filter.IsLoad == null)
            {
                this.ReportCommonDataViewModel.QuantityOne = this.Results.Where(r => r.IsLoad == true).Sum(r => r.Quantity) - this.Results.Where(r => r.IsCancel == true).Sum(r => r.Quantity);
                this.ReportCommonDataViewModel.QuantityTwo = this.Results.Where(r => r.IsLoad == true).Sum(r => r.ItemQty) - this.Results.Where(r => r.IsCancel == true).Sum(r => r.ItemQty);
            }
            else
            {
                // With an IsLoad filter set, every returned row is summed as it stands.
                // QuantityOne totals Quantity and QuantityTwo totals ItemQty.
                this.ReportCommonDataViewModel.QuantityOne = this.Results.Sum(r => r.Quantity);
                this.ReportCommonDataViewModel.QuantityTwo = this.Results.Sum(r => r.ItemQty);
            }
            // The second title line is built from the filter's date and time bounds.
            this.ReportCommonDataViewModel.ReportTitleLine2 = this.ReportCommonDataViewModel.SetDateTimeTitle(this.Filter.DateFrom, this.Filter.DateTo, this.Filter.TimeFrom, this.Filter.TimeTo, false);
            // The summary object is wrapped in a one-item list and bound as the "ReportData" data
            // source.
            List<ReportCommonDataViewModel> reportCommonDataViewModel = new List<ReportCommonDataViewModel>();
            reportCommonDataViewModel.Add(this.ReportCommonDataViewModel);
            this.BindDataSource(reportViewer, "ReportData", reportCommonDataViewModel);
        }

        /// <summary>
        /// This is the fixed window caption, separate from the report title returned by
        /// GetReportName.
        /// </summary>
        public override string Title
        {
            get
            {
                return "Report Viewer - Autoclave Area - Autoclave Content History Report";
            }
        }

        /// <summary>
        /// This is a fixed identifier for the report, distinct from the display titles.
        /// </summary>
        public override string ReportName
        {
            get
            {
                return "AutoclaveContentReport";
            }
        }

        /// <summary>
        /// This override only defers to the base handler.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// The view is made visible after the base focus handling runs.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            this.SetVisibility(true);
        }

        /// <summary>
        /// The view is hidden before the base lost-focus handling runs, mirroring the order in
        /// OnViewGotFocus.
        /// </summary>
        protected override void OnViewLostFocus()
        {
            this.SetVisibility(false);
            base.OnViewLostFocus();
        }
    }
}
