/*
 * Drives the "Item Processing Times" report, which shows per-item processing stage dates and
 * stage-to-stage intervals. Navigating to the view creates the shared title data. The default
 * filter covers returns since the start of yesterday at the user's default site. SetFilter opens a
 * popup over the same Filter object, and a search is sent only while that filter's cancel flag is
 * clear. The results and the title data are bound to the report viewer as the "Packs" and
 * "ReportData" sources. Export columns are ordered and labelled by matching their names to a
 * private enum.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Collections.ObjectModel;
    using Microsoft.Reporting.WinForms;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Common.Requests.Report;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Report;
    using SyvaVan.Common.TransferObjects.Report;
    using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
    using SyvaVan.Client.Infrastructure.Services;

    /// <summary>
    /// Because KeepAlive is false, Prism removes this view model from its region once it is
    /// deactivated, so filter and results do not survive leaving the view.
    /// </summary>
    [Export(typeof(IPackProcessingDetailReportViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackProcessingDetailReportViewModel
        : Client.Infrastructure.ViewModels.ReportSearchResultsViewModel<ReportPackProcessingDetailFilterDTO, ReportPackProcessingDetailDTO>,
        IPackProcessingDetailReportViewModel
    {
        #region Enums

        /// <summary>
        /// The order of the members sets the export column order, and their names must match the
        /// exported column names exactly. Names joined by an underscore, such as Return_Inspection,
        /// are intervals between two stages rather than single dates.
        /// </summary>
        private enum ExportColumnEnum
        {
            UniqueCode,
            UserCode,
            GIAI,
            Description,
            PackType,
            OwnerSiteName,
            CreationLot,
            ReturnDate,
            Return_Inspection,
            Inspection_WasherLoad,
            Return_WasherLoad,
            WasherLoad_WasherUnload,
            WasherUnload_Packed,
            Packed_AutoclaveLoad,
            AutoclaveLoad_AutoclaveUnload,
            AutoclaveUnload_Despatch,
            Return_Despatch,
            ProcessingInfo,
            WashInspectionDate,
            ManualWashDate,
            WasherLoadDate,
            WasherUnloadDate,
            WasherName,
            WasherCycle,
            PackedDate,
            AutoclaveLoadDate,
            AutoclaveUnloadDate,
            AutoclaveName,
            AutoclaveCycle,
            DespatchDate
        }

        #endregion

        [ImportingConstructor]
        public PackProcessingDetailReportViewModel(Client.Infrastructure.Services.IAuthorizationService ass)
            : base(ass)
        { }

        /// <summary>
        /// Returns the column's position in the enum, so "UniqueCode" gives 0 and "ReturnDate"
        /// gives 7. Names not in the enum are ordered by the base class. Enum.TryParse is
        /// case-sensitive here, and it also accepts numeric strings.
        /// </summary>
        protected override int ExportColumnOrder(string columnName)
        {
            ExportColumnEnum columnEnum;
            if (Enum.TryParse(columnName, out columnEnum))
            {
                return (int)columnEnum;
            }
            return base.ExportColumnOrder((columnName));
        }

        /// <summary>
        /// Uses the title set in OnNavigatedToView when that has run, and otherwise falls back to
        /// the fixed name.
        /// </summary>
        protected override string GetReportName()
        {
            if (this.ReportCommonDataViewModel != null)
            {
                return this.ReportCommonDataViewModel.ReportTitle;
            }
            return "Item Processing Times";
        }

        /// <summary>
        /// Maps an enum-matched column name to its upper-case export header, so "Return_Despatch"
        /// becomes "RETURN -&gt; DESPATCH". Any other name keeps the base header.
        /// </summary>
        protected override string ExportColumnHeader(string columnName)
        {
            ExportColumnEnum columnEnum;
            if (Enum.TryParse(columnName, out columnEnum))
            {
                switch (columnEnum)
                {
                    case ExportColumnEnum.UniqueCode:
                        return "CODE";
                    case ExportColumnEnum.UserCode:
                        return "USER CODE";
                    case ExportColumnEnum.GIAI:
                        return "GIAI";
                    case ExportColumnEnum.Description:
                        return "DESCRIPTION";
                    case ExportColumnEnum.PackType:
                        return "ITEM TYPE";
                    case ExportColumnEnum.OwnerSiteName:
                        return "OWNER SITE";
                    case ExportColumnEnum.CreationLot:
                        return "LOT";
                    case ExportColumnEnum.ReturnDate:
                        return "RETURN DATE";
                    case ExportColumnEnum.Return_Inspection:
                        return "RETURN -> INSPECTION";
                    case ExportColumnEnum.Inspection_WasherLoad:
                        return "INSPECTION -> WASHER LOAD";
                    case ExportColumnEnum.Return_WasherLoad:
                        return "RETURN -> WASHER LOAD";
                    case ExportColumnEnum.WasherLoad_WasherUnload:
                        return "WASHER LOAD -> WASHER UNLOAD";
                    case ExportColumnEnum.WasherUnload_Packed:
                        return "WASHER UNLOAD -> PACKED";
                    case ExportColumnEnum.Packed_AutoclaveLoad:
                        return "PACKED -> AUTOCLAVE LOAD";
                    case ExportColumnEnum.AutoclaveLoad_AutoclaveUnload:
                        return "AUTOCLAVE LOAD -> AUTOCLAVE UNLOAD";
                    case ExportColumnEnum.AutoclaveUnload_Despatch:
                        return "AUTOCLAVE UNLOAD -> DESPATCH";
                    case ExportColumnEnum.Return_Despatch:
                        return "RETURN -> DESPATCH";
                    case ExportColumnEnum.ProcessingInfo:
                        return "PROCESSING DATA";
                    case ExportColumnEnum.WashInspectionDate:
                        return "INSPECTION DATE";
                    case ExportColumnEnum.ManualWashDate:
                        return "MANUAL WASH DATE";
                    case ExportColumnEnum.WasherLoadDate:
                        return "WASHER LOAD DATE";
                    case ExportColumnEnum.WasherUnloadDate:
                        return "WASHER UNLOAD DATE";
                    case ExportColumnEnum.WasherName:
                        return "WASHER NAME";
                    case ExportColumnEnum.WasherCycle:
                        return "WASHER CYCLE";
                    case ExportColumnEnum.PackedDate:
                        return "PACKED DATE";
                    case ExportColumnEnum.AutoclaveLoadDate:
                        return "AUTOCLAVE LOAD DATE";
                    case ExportColumnEnum.AutoclaveUnloadDate:
                        return "AUTOCLAVE UNLOAD DATE";
                    case ExportColumnEnum.AutoclaveName:
                        return "AUTOCLAVE NAME";
                    case ExportColumnEnum.AutoclaveCycle:
                        return "AUTOCLAVE CYCLE";
                    case ExportColumnEnum.DespatchDate:
                        return "DESPATCH DATE";
                    // This is reached only when a numeric column name parses to a value that names
                    // no member.
                    default:
                        return base.ExportColumnHeader(columnName);
                }
            }
            return base.ExportColumnHeader(columnName);
        }

        /// <summary>
        /// Writes an arrow marker into every row's ProcessingInfo, which is then exported under
        /// "PROCESSING DATA". It changes the Results rows in place and returns that same
        /// collection, not a copy.
        /// </summary>
        protected override System.Collections.ObjectModel.ObservableCollection<ReportPackProcessingDetailDTO> GetResultData()
        {
            foreach (var item in this.Results)
            {
                item.ProcessingInfo = "----->";
            }
            return this.Results;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // This runs after the base navigation handling, so the fresh title object replaces any
            // earlier one each time the view is navigated to. BindDataSources needs it to be set.
            this.ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Details - Processing Time Details");
        }

        protected override void SetFilter()
        {
            // DispatchSearchRequest skips searching while this flag is true. Clearing it before
            // opening the popup lets the next search run unless the flag is set again.
            this.Filter.IsCancelSearch = false;

            this.NavigateToView("PopupRegion", "PackProcessingDetailReportFilterView", null, this.Filter);
        }

        protected override void CreateDefaultFilter(Action<ReportPackProcessingDetailFilterDTO> callback)
        {
            // The date is set inside the callback passed to base, so it is applied to the filter
            // the base supplies before the caller's callback receives it.
            base.CreateDefaultFilter((filter) =>
            {
                // The default return window starts at the start of yesterday, for
                // example 10:00 today gives 00:00 yesterday.
                filter.ReturnDateFrom = DateTime.Today.AddDays(-1);
                callback(filter);
            });
            // This is set on this.Filter after the base call returns, not on the callback's
            // filter. The site list is replaced each time with one entry, the user's default site.
            Filter.OwnerSiteIds = new System.Collections.Generic.List<Guid>();
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<ReportPackProcessingDetailDTO>> callback)
        {
            // When the search is cancelled, no request is sent and the callback is never invoked.
            if (!this.Filter.IsCancelSearch)
            {
                this.DataService.DispatchRequest<SearchReportPackProcessingDetailRequest, ReportPackProcessingDetailResponse>(new SearchReportPackProcessingDetailRequest() { EntityFilter = this.Filter }, callback);
            }
        }

        public override string Title
        {
            get
            {
                return "Report Viewer - Processing Detail Report";
            }
        }

        /// <summary>
        /// This fixed name, distinct from the display title, identifies the report to the base
        /// class.
        /// </summary>
        public override string ReportName
        {
            get
            {
                return "PackProcessingDetailReport";
            }
        }

        public override void BindDataSources(ReportViewer reportViewer)
        {
            // The results are bound as the "Packs" source.
            this.BindDataSource(reportViewer, "Packs", this.Results);

            // A second title line is added only when at least one return-date bound is set,
            // combining StringOne with the formatted range. With neither bound set, the previous
            // line is kept.
            if (this.Filter.ReturnDateFrom.HasValue || this.Filter.ReturnDateTo.HasValue)
            {
                this.ReportCommonDataViewModel.ReportTitleLine2 = string.Format("{0} {1}", this.ReportCommonDataViewModel.StringOne, this.ReportCommonDataViewModel.SetDateTimeTitle(this.Filter.ReturnDateFrom, this.Filter.ReturnDateTo));
            }

            // The title data is wrapped in a one-item list so it can be bound as a collection
            // source, like the rows.
            var reportCommonData = new System.Collections.Generic.List<ReportCommonDataViewModel> { this.ReportCommonDataViewModel };

            this.BindDataSource(reportViewer, "ReportData", reportCommonData);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        #region Events
        protected override void OnViewGotFocus()
        {
            // The base handling runs before the view is shown, and on losing focus the view is
            // hidden before the base handling runs. The two steps mirror each other.
            base.OnViewGotFocus();

            this.SetVisibility(true);
        }

        protected override void OnViewLostFocus()
        {
            this.SetVisibility(false);

            base.OnViewLostFocus();
        }
        #endregion
    }
}
