/*
 * A management list of pick lists that, by default, shows issued and new pick lists from the
 * signed-in user's stock area location. The filter command opens a popup filter view on the
 * current Filter, and the list is marked to refresh when the user comes back to it. Reprinting
 * fetches the full issue for a selected New pick list and prints it after navigating back.
 * Deactivation is performed as a stock issue cancel request, which is allowed only for active,
 * unused Issued or New pick lists. Failed cancels are reported to the user.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Stock;
using SyvaVan.Common.Responses.Stock;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Client.Modules.CrossModule.Services;


namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// ViewModel for the StockManagePickListView.
    /// </summary>
    [Export(typeof(IStockManagePickListViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class StockManagePickListViewModel : 
        SearchResultsViewModel<StockIssueFilterDTO, StockIssueHeaderDTO>, IStockManagePickListViewModel
    {
        #region Fields

        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _reprintCommand;
        /// <summary>
        /// Supplied by the importing constructor and used only by Reprint.
        /// </summary>
        private readonly IStockIssuePrintService _printService;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the StockManagePickListViewModel class.
        /// </summary>
        [ImportingConstructor]
        public StockManagePickListViewModel(IStockIssuePrintService printService)
        {
            _filterCommand = new DelegateCommand(FilterPickList);
            _reprintCommand = new DelegateCommand(Reprint, CanReprint);
            _printService = printService;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the command for filtering the pick list.
        /// </summary>
        public ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        /// <summary>
        /// Gets the command for reprinting the pick list.
        /// </summary>
        public ICommand ReprintPickListCommand
        {
            get { return _reprintCommand; }
        }

        /// <summary>
        /// Gets a value indicating whether an area location for the authenticated user was found.
        /// </summary>
        public bool IsAreaLocationFound
        {
            get
            {
                // False when the signed-in user has no stock area location, in which case the
                // default filter sets no from-location.
                return AuthorizationService.StockAreaLocationId.HasValue;
            }
        }

        /// <summary>
        /// Gets the view title.
        /// </summary>
        public override string Title
        {
            get { return "Manage Pick List"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Filters the Stock Manage Pick List.
        /// </summary>
        private void FilterPickList()
        {
            // The current Filter is handed to the popup filter view;
            // RefreshWhenNavigatedBackToView returns true so the list can be refreshed when
            // control returns here.
            NavigateToView("PopupRegion",
                           "PickListFilterView",
                           null,
                           (StockIssueFilterDTO) Filter);
        }

        /// <summary>
        /// Checks whether a pick list can be reprinted.
        /// </summary>
        private bool CanReprint()
        {
            // Issued pick lists are listed but cannot be reprinted; only those with status New
            // qualify.
            return SelectedResult != null && SelectedResult.Status == StockIssueStatusEnum.New;
        }

        /// <summary>
        /// Reprints a pick list.
        /// </summary>
        private void Reprint()
        {
            if (!CanReprint())
            {
                throw new InvalidOperationException();
            }
            // The full issue is fetched by Id because the print service takes the issue entity
            // rather than the header row shown in the grid.
            DataService.DispatchRequest<GetIssueRequest, StockIssueResponse>(new GetIssueRequest { EntityId = SelectedResult.Id },
                                        response =>
                                        {
                                            // When no entity comes back, nothing further happens:
                                            // the view stays and no message is shown.
                                            if (response.Entity != null)
                                            {
                                                // The view navigates back before the pick list is
                                                // produced.
                                                GoBack();
                                                _printService.ProducePickList(response.Entity);
                                            }
                                        });
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get
            {
                return true;
            }
        }
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Reprint depends on the selected row's status, so it is re-evaluated on every
            // selection change.
            _reprintCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Dispatches a search pick list request.
        /// </summary>
        protected override void DispatchSearchRequest(Action<Common.Responses.SearchEntityResponse<StockIssueHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchPickListLookupRequest, PickListSearchResponse>(new SearchPickListLookupRequest { EntityFilter = Filter },
                                        response => callback(response));
        }

        /// <summary>
        /// Creates the filter.
        /// </summary>
        protected override void CreateDefaultFilter(Action<StockIssueFilterDTO> callback)
        {
            // After the base call, the lines below change Filter: they apply the user's area
            // location and replace the status list.
            base.CreateDefaultFilter(callback);

            // Set from location to the stock area location of the authenticated user
            if (AuthorizationService.StockAreaLocationId.HasValue)
            {
                // Without an area location, FromLocationId keeps whatever the base filter holds.
                Filter.FromLocationId = AuthorizationService.StockAreaLocationId.Value;
            }
            // A new list replaces any statuses the base set, leaving exactly Issued and New.
            Filter.StatusList = new List<StockIssueStatusEnum>();
            Filter.StatusList.Add(StockIssueStatusEnum.Issued);
            Filter.StatusList.Add(StockIssueStatusEnum.New);
        }
        protected override bool CanDeactivate()
        {
            // All four conditions must hold; for example, an active New pick list with one active
            // session cannot be cancelled.
            return SelectedResult != null && SelectedResult.IsActive 
                && SelectedResult.NoOfActiveSessions == 0
                && (SelectedResult.Status == StockIssueStatusEnum.Issued ||
                SelectedResult.Status == StockIssueStatusEnum.New);
        }

        protected override void DispatchDeactivateRequest()
        {
            // Deactivation is carried out as a cancel of the stock issue, identified by the
            // selected row's Id.
            DataService.DispatchRequest<CancelStockIssueRequest, Common.Responses.EmptyResponse>(new CancelStockIssueRequest { EntityId = SelectedResult.Id },
                                response => OnDispatchedDeactivateRequest(response));
        }

        protected override void OnDispatchedDeactivateRequest(Common.Responses.EmptyResponse response)
        {
            // The base handling runs only on success; a failure shows the server's reason under
            // the title "Cancel Failed".
            if (response.IsSuccess)
            {
                base.OnDispatchedDeactivateRequest(response);
            }
            else
            {
                RaiseNotificationRequest("Cancel Failed", response.FailureReason);
            }
        }
        #endregion
    }
}
