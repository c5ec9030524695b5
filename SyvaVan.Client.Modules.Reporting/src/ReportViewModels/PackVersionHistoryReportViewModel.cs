namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
#region NameSpaces

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Client.Infrastructure.ViewModels.ReportData;
using Microsoft.Reporting.WinForms;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Common.Enums;

#endregion NameSpaces

#region Public Class ...

/// <summary>
/// <c>PackVersionHistoryReportViewModel</c> 
/// </summary>
[Export(typeof(IPackVersionHistoryReportViewModel))]
[RegionMemberLifetime(KeepAlive = false)]
public sealed class PackVersionHistoryReportViewModel : ReportSearchResultsViewModel<
    ReportPackVersionHistoryFilterDTO, ReportPackVersionHistoryDTO>, IPackVersionHistoryReportViewModel
{
    /// <summary>
    /// This holds a value only when navigation supplied an item id. It switches the screen between
    /// a single-item report and a filtered search.
    /// </summary>
    private Guid? _packId;

    #region ctor

    /// <summary>
    /// c'tor
    /// </summary>
    [ImportingConstructor]
    public PackVersionHistoryReportViewModel(IAuthorizationService ass) : base(ass) { }

    #endregion ctor

    /// <summary>
    /// The filter button is hidden for a single-item report, because the item is fixed by
    /// navigation.
    /// </summary>
    public bool IsFilterButtonVisible
    {
        get { return !_packId.HasValue; }
    }

    #region Report Override Abstract Methods

    /// <summary> The <see cref="OnNavigatedToView"/> call back 
    /// method is called when the view is navigated. </summary>
    /// <param name="navigationContext">The navigation context for the new view.</param>
    /// <param name="callback">arguments</param>
    /// <remarks> This method, is defined as an overriden method.</remarks>
    public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
    {
        // The id must be read before the base navigation call. CreateDefaultFilter and SetFilter,
        // if the base invokes them, rely on it.
        _packId = GetIdFromContext(navigationContext);
        // The notification is raised because the id can change each time the view is navigated to.
        RaisePropertyChanged(() => IsFilterButtonVisible);
        base.OnNavigatedToView(navigationContext, callback);
        ReportCommonDataViewModel = new ReportCommonDataViewModel("Item Version History");
    }

    /// <summary>
    /// Override this method to launch specific report filter view.
    /// </summary>
    protected override void SetFilter()
    {
        // The flag is cleared first on both paths so that the direct search below is not skipped
        // as cancelled.
        Filter.IsCancelSearch = false;
        //If the report has no parameter, then search now.
        if (_packId.HasValue)
        {
            // With a fixed item there is nothing to choose, so the popup is bypassed and the
            // search runs at once.
            Search();
            return;
        }
        //The Report Filter ViewModel is not create via the common ReportSearchResultsViewModel<TK,TV> base view model
        NavigateToView("PopupRegion", "PackVersionHistoryReportFilterView", null, Filter);
    }

    /// <summary>Creates the default report filter object.</summary>
    /// <param name="callback">Callback to provide the default filter </param>
    protected override void CreateDefaultFilter(Action<ReportPackVersionHistoryFilterDTO> callback)
    {
        base.CreateDefaultFilter(filter =>
                                 {
                                     // A null id leaves the search unrestricted to one item. A
                                     // value limits the results to that item's versions.
                                     filter.PackId = _packId;
                                     if (!_packId.HasValue)
                                         filter.DateFrom = DateTime.Today;
                                     callback(filter);
                                 });
    }

    /// <summary>
    /// Dispatches a search request to get results.
    /// </summary>
    /// <param name="callback">callback method to be called with ReportPackVersionHistoryResponse result.</param>
    protected override void DispatchSearchRequest(
        Action<SearchEntityResponse<ReportPackVersionHistoryDTO>> callback)
    {
        if (!Filter.IsCancelSearch)
        {
            DataService.DispatchRequest<SearchReportPackVersionHistoryRequest, ReportPackVersionHistoryResponse>(
                new SearchReportPackVersionHistoryRequest { EntityFilter = Filter },
                callback);
        }
    }

    #endregion Report Override Abstract Methods

    #region Report Abstract Methods

    /// <summary>Local View Object, used when a print i requested that includes localised information.</summary>
    public sealed class PackVersionLocalViewModel : NotificationObject
    {
        #region Fields

        private ReportPackVersionHistoryDTO _version;
        private ReportPackVersionHistoryStockDTO _content;
        private bool _isHideContent;

        #endregion Fields

        #region ctor
        /// <summary>Constructs a local view model for improved localisation support.</summary>
        /// <param name="version">Report version object.</param>
        /// <param name="content">Report Version Content Object.</param>
        public PackVersionLocalViewModel(
            ReportPackVersionHistoryDTO version,
            ReportPackVersionHistoryStockDTO content)
        {
            _version = version;
            _content = content;

            // Value lines are printed as header lines, so their stock columns are hidden.
            if (content.LineType == PackItemLineTypeEnum.Value)
                _isHideContent = true;
        }

        /// <summary>Constructs a default local view model.</summary>
        /// <param name="version">Report version object.</param>
        public PackVersionLocalViewModel(ReportPackVersionHistoryDTO version)
        {
            // This constructor serves version-only rows. A placeholder Value-type content object
            // keeps every content property readable without null checks.
            _version = version;
            _content = new ReportPackVersionHistoryStockDTO
            {
                LineType = PackItemLineTypeEnum.Value
            };
            _isHideContent = true;
        }

        #endregion ctor

        #region Properties

        /// <summary>
        /// Gets the pack detail version identifier.
        /// </summary>
        public Guid PackDetailId { get { return _version.Id; } }

        /// <summary>
        /// Gets the date.
        /// </summary>
        public DateTime? Date { get { return _version.Date; } }

        /// <summary>
        /// Gets the version number.
        /// </summary>
        public int VersionNumber { get { return _version.VersionNumber; } }

        /// <summary>
        /// Gets the code.
        /// </summary>
        public string UniqueCode { get { return _version.UniqueCode; } }

        /// <summary>
        /// Gets the user code.
        /// </summary>
        public string UserCode
        {
            get { return _version.UserCode; }
        }

        /// <summary>
        /// Gets the GIAI code.
        /// </summary>
        public string GIAI
        {
            get { return _version.GIAI; }
        }

        /// <summary>
        /// Gets the item description.
        /// </summary>
        public string Description { get { return _version.Description; } }

        /// <summary>
        /// Gets who the change is requested by.
        /// </summary>
        public string ChangeRequestedBy { get { return _version.ChangeRequestedBy; } }

        /// <summary>
        /// Gets who implements the change.
        /// </summary>
        public string ChangeImplementedBy { get { return _version.ChangeImplementedBy; } }

        /// <summary>
        /// Gets the change reason.
        /// </summary>
        public string ChangeReason { get { return _version.ChangeReason; } }

        /// <summary>
        /// Gets whether to print the report line as a header line.
        /// </summary>
        public bool IsHideContent
        {
            get { return _isHideContent; }
        }

        /// <summary>
        /// Gets the line type.
        /// </summary>
        public string LineType { get { return _content.LineType.ToString(); } }

        /// <summary>
        /// Gets the action.
        /// </summary>
        public string Action { get { return _content.Action; } }

        /// <summary>
        /// Gets the stock code to be printed.
        /// </summary>
        public string StockCode
        {
            get
            {
                // When there is no user code, only the stock code is shown.
                if (string.IsNullOrEmpty(_content.StockUserCode))
                    return _content.StockCode;

                // With both codes present the result reads as "<code> \ <user code>", e.g. "A1"
                // and "U7" give "A1 \ U7".
                return _content.StockCode + " \\ " + _content.StockUserCode;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string StockDescription { get { return _content.StockDescription; } }

        /// <summary>
        /// Gets the quantity.
        /// </summary>
        public int Quantity { get { return _content.Quantity; } }

        /// <summary>
        /// Gets the previous quantity.
        /// </summary>
        public int PreviousQuantity { get { return _content.PreviousQuantity; } }

        /// <summary>
        /// Gets the sort order.
        /// </summary>
        public int SortOrder { get { return _content.SortOrder; } }

        /// <summary>
        /// Gets the row colour based upon the change type.
        /// </summary>
        public string ProcessColour
        {
            get
            {
                // The match is exact and case-sensitive against the action text. Any other text,
                // including null, falls to the default.
                switch (_content.Action)
                {
                    case "Added":
                        return "LightGreen";
                    case "Removed":
                        return "Tomato";
                    case "Changed":
                        return "PaleTurquoise";
                    default:
                        // The returned names are used as row colours by the report, so they must
                        // be colour names the report accepts.
                        return "No Color";
                }
            }
        }

        #endregion Properties
    }

    /// <summary>
    /// Gets the report viewer so that the report can be bound with data sources etc.
    /// </summary>
    /// <param name="reportViewer">Sets the report view to be associated with the datasources for the report.</param>
    public override void BindDataSources(ReportViewer reportViewer)
    {
        // Contents is flattened to one row per version and change, so the report can group rows
        // under each version.
        var localData = new List<PackVersionLocalViewModel>();

        // When stock is compared, each version gives one row per item change, and a version with
        // no changes gives no content row. Otherwise each version gives exactly one hidden-content
        // row.
        if (Filter.CompareStock)
        {
            foreach (var result in Results)
            {
                for (var i = 0; i < result.ItemChanges.Count; i++)
                {
                    localData.Add(new PackVersionLocalViewModel(result, result.ItemChanges[i]));
                }
            }
        }
        else
        {
            foreach (var result in Results)
            {
                localData.Add(new PackVersionLocalViewModel(result));
            }
        }

        // "Contents", "Versions" and "ReportData" must match the dataset names defined in the
        // report.
        BindDataSource(reportViewer, "Contents", localData);
        // Versions is bound from the raw results, independent of the CompareStock setting.
        BindDataSource(reportViewer, "Versions", Results);
        var dataSources = new List<ReportCommonDataViewModel> { ReportCommonDataViewModel };
        BindDataSource(reportViewer, "ReportData", dataSources);
    }

    #endregion Report Abstract Methods

    #region Report View Events

    /// <summary> The <see cref="Title" /> property's name. </summary>
    /// <returns>Returns title string.</returns>
    public override string Title
    {
        get { return "Report Viewer - Item Version History Report"; }
    }

    /// <summary> The <see cref="ReportName" /> property's name. </summary>
    /// <returns>Returns report name</returns>
    public override string ReportName
    {
        get { return "PackVersionHistoryReport"; }
    }

    /// <summary>
    /// Called when the view is deactivated.
    /// </summary>
    protected override void OnViewDeactivated()
    {
        base.OnViewDeactivated();
    }

    /// <summary>
    /// Called when the view is gets the keyboard focus.
    /// </summary>
    protected override void OnViewGotFocus()
    {
        base.OnViewGotFocus();
        // Visibility is set after the base focus handling when focus is gained, and before it when
        // focus is lost.
        SetVisibility(true);
    }

    /// <summary>
    /// Called when the view is lost keyboard focus.
    /// </summary>
    protected override void OnViewLostFocus()
    {
        SetVisibility(false);
        base.OnViewLostFocus();
    }

    #endregion Report View Events

}

#endregion Public Class ...
}
