/*
 * Search-results view model listing the comment history of one pack non-conformance. Navigation
 * supplies an "id" parameter that becomes Filter.PackNonConformanceId before the base class runs
 * the search; the response is passed to the callback, after which the first result supplies the
 * pack header fields and the report command's state is refreshed. FullComment shows a comment only
 * when exactly one row is selected, and ViewReportCommand opens a view-only report in the popup
 * region for the selected comments when the user has the report permission.
 */
namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Inventory;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Inventory;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects.Report;

    /// <summary>
    /// Defines a <see cref="NonConformanceCommentHistoryViewModel"/> object.
    /// </summary>
    [Export(typeof(INonConformanceCommentHistoryViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class NonConformanceCommentHistoryViewModel : SearchResultsViewModel<NonConformancePackCommentFilterDTO, NonConformanceCommentHistoryDTO>, INonConformanceCommentHistoryViewModel
    {
        private DelegateCommand _viewReportCommand;
        /// <summary>
        /// Set by SetPackDetails after each search; the header properties read it and fall back to
        /// empty strings while it is null before the first search completes.
        /// </summary>
        private NonConformanceCommentHistoryDTO _packDetails;
        
        #region ICommand Properties

        /// <summary>
        /// Gets the ViewReportCommand to view this non conformance comment as a report.
        /// </summary>
        public System.Windows.Input.ICommand ViewReportCommand
        {
            get { return _viewReportCommand; }
        }
        #endregion
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="NonConformanceCommentHistoryViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public NonConformanceCommentHistoryViewModel()
        {
            // CanViewReport doubles as the guard inside ViewReport, so both use the same
            // permission and selection rule.
            _viewReportCommand = new DelegateCommand(ViewReport, CanViewReport);
        }
        #endregion
        #region IView Properties

        /// <summary>
        /// Gets the title for the view.
        /// </summary>
        public override string Title
        {
            get { return "Non Conformance Comment View"; }
        }

        /// <summary>
        /// Gets the FullComment property.
        /// </summary>
        public string FullComment
        {
            get
            {
                // Exactly one selected row is required; with two or more, or none, the comment box
                // shows an empty string.
                if (SelectedResults != null && SelectedResults.Count() == 1)
                    return SelectedResults.FirstOrDefault().Comment;
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the NonConformanceReference property.
        /// </summary>
        public string NonConformanceReference
        {
            get
            {
                // Only null before the first search response, because SetPackDetails always
                // assigns an object.
                if (_packDetails != null)
                    return _packDetails.NCUniqueCode;
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the PackDescription property.
        /// </summary>
        public string PackDescription
        {
            get
            {
                if (_packDetails != null)
                    return _packDetails.PackDescription;
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the PackUniqueCode property.
        /// </summary>
        public string PackUniqueCode
        {
            get
            {
                if (_packDetails != null)
                    return _packDetails.PackUniqueCode;
                return string.Empty;
            }
        }
        #endregion
        #region Private Methods

        private bool CanViewReport()
        {
            // The permission is checked each time the command's state is queried, not cached.
            bool hasPermission = AuthorizationService.HasPermission(PermissionEnum.PackNonConformanceReportView);

            // At least one selected row is needed; the report may cover several comments at once.
            return (hasPermission &&
                    SelectedResults != null &&
                    SelectedResults.Count() > 0);
        }

        private void ViewReport()
        {
            // Repeats the can-execute rule so a direct call while disabled fails with
            // InvalidOperationException instead of opening an empty report.
            if (!CanViewReport())
                throw new InvalidOperationException();
            
            // One id per selected row, so three selected comments give a list of three ids,
            // together with the non-conformance id taken from navigation.
            ReportNonConformanceCommentFilterDTO filter = new ReportNonConformanceCommentFilterDTO
            {
                PackNonConformanceCommentIds = SelectedResults.Select(x => x.Id).ToList(),
                PackNonConformanceId = Filter.PackNonConformanceId
            };

            // An ad-hoc pack restricts the report to ad-hoc records only; any other case,
            // including a null _packDetails, excludes them.
            if (_packDetails != null && _packDetails.IsAdHoc)
                filter.AdhocRecord = FilterExclusionTypeEnum.ExclusiveOnly;
            else
                filter.AdhocRecord = FilterExclusionTypeEnum.Exclude;
            
            // The flag travels as the string form of true in the navigation query.
            UriQuery query = new UriQuery();
            query.Add("IsViewOnly", true.ToString());

            // The filter object is handed to the report view along with the query.
            NavigateToView("PopupRegion", "PackNonConformanceCommentReportView", query, filter);
        }


        private void SetPackDetails()
        {
            // Starts from a new DTO so a search with no results does not keep the previous pack's
            // details.
            _packDetails = new NonConformanceCommentHistoryDTO();

            if (Results != null && Results.Count > 0)
            {
                // The header values come from the first row of the results.
                _packDetails = Results.First();
            }

            // All three header properties are computed from _packDetails, so each needs an
            // explicit notice after it is replaced.
            RaisePropertyChanged(() => PackDescription);
            RaisePropertyChanged(() => PackUniqueCode);
            RaisePropertyChanged(() => NonConformanceReference);
        }

        #endregion
        #region Overrides

        /// <summary>
        /// Raises when the selection has changed.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // FullComment is computed from the selection, so the view only refreshes it when told
            // here.
            RaisePropertyChanged(() => FullComment);
            // Re-evaluates CanViewReport because the selection count is part of its rule.
            _viewReportCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<NonConformanceCommentHistoryDTO>> callback)
        {
            DataService.DispatchRequest<SearchNonConformancePackCommentRequest, NonConformancePackCommentSearchResponse>(
                new SearchNonConformancePackCommentRequest { EntityFilter = Filter },
                response =>
                {
                    callback(response);
                    SetPackDetails(); 
                    _viewReportCommand.RaiseCanExecuteChanged(); // update here as well, in case we aren't updating on initial selection
                    });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Guid.Parse throws if the "id" parameter is missing or not a valid GUID, so this view
            // needs that parameter on every navigation.
            Guid id = Guid.Parse(navigationContext.Parameters["id"]);

            // Set before the base call so the search it starts is limited to this non-conformance.
            Filter.PackNonConformanceId = new Guid?(id);
            
            // call the base class to do the search
            base.OnNavigatedToView(navigationContext, callback);
        }

        #endregion
    }
}
