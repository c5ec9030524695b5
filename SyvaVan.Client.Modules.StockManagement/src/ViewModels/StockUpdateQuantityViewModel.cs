/*
 * View model for a screen that sets one quantity on a batch of pack items linked to a stock item.
 * Navigation supplies the stock id and a display label, and the search then loads ECO pack items
 * for that stock at the user's default site, inactive ones included. Update turns the chosen
 * option into a list of pack ids, then PerformSaveRequest asks for versioning details and, unless
 * the prompt is cancelled, dispatches one bulk update request. A non-null reply navigates back and
 * publishes a PackFullDTO event, and a null reply shows an error. Every input that CanUpdate reads
 * re-evaluates the update command when it changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// KeepAlive = false tells Prism to remove this view from its region when the user navigates
    /// away, so each visit builds a new instance.
    /// </summary>
    [Export(typeof(IStockUpdateQuantityViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StockUpdateQuantityViewModel :
        SearchResultsViewModel<PackItemFilterDTO, PackItemHeaderDTO>, IStockUpdateQuantityViewModel
    {
        #region fields

        private readonly DelegateCommand _updateCommand;
        /// <summary>
        /// Raised by RaiseVersioningRequest; the view listens to it through
        /// ConfirmVersioningRequest.
        /// </summary>
        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;
        /// <summary>
        /// Set from the navigation context and copied into Filter.StockId before every search.
        /// </summary>
        private Guid stockId;
        private string stockDescriptionLabel;
        /// <summary>
        /// The four option flags are independent, and no setter clears the others. Update tests
        /// them in a fixed order (all, active only, inactive only, selected), and the first true
        /// flag wins.
        /// </summary>
        private bool _updateAll;
        private bool _updateInactiveOnly;
        private bool _updateActiveOnly;
        private bool _updateSelected;
        private int _quantity;
        private bool _showUpdateOption;
        /// <summary>
        /// Created fresh for each save and filled in by the confirmation callback before it is sent
        /// with the bulk update.
        /// </summary>
        private PackVersionChangeDTO _packVersionChange;
        /// <summary>
        /// Filled by Update, read by PerformSaveRequest, and cleared in InitViewData.
        /// </summary>
        private IList<Guid> _updatePackIdList { get; set; }

        #endregion fields

        #region constructor

        [ImportingConstructor]
        public StockUpdateQuantityViewModel()
        {
            _updateCommand = new DelegateCommand(Update, CanUpdate);
            _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
        }
        #endregion constructor

        #region properties

        public ICommand UpdateCommand => _updateCommand;

        public override string Title
        {
            get { return "Update Stock Quantity"; }
        }

        public string StockDescriptionLabel
        {
            get { return stockDescriptionLabel; }
            set
            {
                if (stockDescriptionLabel != value)
                {
                    stockDescriptionLabel = value;
                    RaisePropertyChanged(() => StockDescriptionLabel);
                }
            }
        }

        public bool UpdateAll
        {
            get { return _updateAll; }
            set
            {
                if (_updateAll != value)
                {
                    _updateAll = value;
                    RaisePropertyChanged(() => UpdateAll);
                    // CanUpdate reads these option flags, so each setter re-queries the command to
                    // keep the button state current.
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool UpdateInactiveOnly
        {
            get { return _updateInactiveOnly; }
            set
            {
                if (_updateInactiveOnly != value)
                {
                    _updateInactiveOnly = value;
                    RaisePropertyChanged(() => UpdateInactiveOnly);
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool UpdateActiveOnly
        {
            get { return _updateActiveOnly; }
            set
            {
                if (_updateActiveOnly != value)
                {
                    _updateActiveOnly = value;
                    RaisePropertyChanged(() => UpdateActiveOnly);
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool UpdateSelected
        {
            get { return _updateSelected; }
            set
            {
                if (_updateSelected != value)
                {
                    _updateSelected = value;
                    RaisePropertyChanged(() => UpdateSelected);
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool ShowUpdateOption
        {
            get { return _showUpdateOption; }
            set
            {
                if (_showUpdateOption != value)
                {
                    _showUpdateOption = value;
                    RaisePropertyChanged(() => ShowUpdateOption);
                }
            }
        }

        public int Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity != value)
                {
                    _quantity = value;
                    RaisePropertyChanged(() => Quantity);
                    _updateCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion properties

        #region command functions

        private bool CanUpdate()
        {
            // Quantity must be positive, and when UpdateSelected is set at least one row must be
            // selected. With Quantity 3, UpdateSelected true and nothing selected, the command is
            // disabled. With Quantity 3 and only UpdateAll set, it is enabled.
            return Quantity > 0 && (!UpdateSelected || SelectedResults != null && SelectedResults.Count() > 0);
        }

        private void Update()
        {
            // Repeats the CanExecute check in case the method is invoked without going through the
            // command.
            if (!CanUpdate())
            {
                throw new InvalidOperationException();
            }

            if (UpdateAll)
            {
                _updatePackIdList = Results.Select(x => x.PackId).ToList();
            }
            else if (UpdateActiveOnly)
            {
                _updatePackIdList = Results.Where(x => x.IsActive).Select(x => x.PackId).ToList();
            }
            else if (UpdateInactiveOnly)
            {
                _updatePackIdList = Results.Where(x => !x.IsActive).Select(x => x.PackId).ToList();
            }
            else if (UpdateSelected)
            {
                _updatePackIdList = SelectedResults.Select(x => x.PackId).ToList();
            }
            else
            {
                // If no option flag is set, nothing is sent and no versioning prompt appears.
                return;
            }
            PerformSaveRequest();
        }

        private void Save()
        {
            GoBackCommand.Execute(null);
        }

        #endregion command functions

        #region helper functions
        private void PerformSaveRequest()
        {
            // Reset so that the versioning values come only from the confirmation raised for this
            // save.
            _packVersionChange = new PackVersionChangeDTO();
            RaiseVersioningRequest(newVersionRequired =>
            {                

                // Filter.StockId is assigned from stockId in DispatchSearchRequest, so Value is
                // set once a search has run. ToList copies the ids into a new list for the
                // request.
                var entity = new StockQuantityBulkUpdateDTO
                {
                    StockId = Filter.StockId.Value,
                    Quantity = Quantity,
                    PackIds = _updatePackIdList.ToList(),
                    PackVersionChange = _packVersionChange
                };
                DataService.DispatchRequest<StockQuantityBulkUpdateRequest, StockQuantityBulkUpdateResponse>(
                    new StockQuantityBulkUpdateRequest { Entity = entity }, response =>
                    {
                        // The reply's Entity decides the outcome; a null value is treated as
                        // nothing updated.
                        AfterSaveRequest(response.Entity);
                    });
            });
        }

        private void AfterSaveRequest(StockQuantityBulkUpdateDTO response)
        {
            if (response != null)
            {
                GoBack();
                // Published with a null payload after navigating back, as a signal to any
                // subscribers of this event type.
                EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
            }
            else
            {
                RaiseNotificationRequest("Error", "No Items Updated, please check");
            }
        }
        private void RaiseVersioningRequest(Action<bool> callback)
        {
            // The versioning dialog is given an empty PackFullDTO, because the change covers many
            // packs rather than one.
            _confirmVersioningRequest.Raise(new VersionConfirmation()
            {
                Title = "Version Information",
                Content = new VersioningViewModel(new PackFullDTO(),SettingService, AuthorizationService, true)
            },
                confirmation =>
                {
                    // On cancel the callback is never invoked, so no update request is sent.
                    if (!confirmation.IsCancelProcess)
                    {
                        // A declined confirmation still saves, only with IsNewVersionRequired
                        // false. A confirmed one copies the requester, implementer and reason from
                        // the dialog.
                        if (confirmation.Confirmed)
                        {
                            var content = confirmation.Content as VersioningViewModel;
                            _packVersionChange.ChangeImplementedBy = content.ChangeImplementedBy;
                            _packVersionChange.ChangeReason = content.ChangeReason;
                            _packVersionChange.ChangeRequestedBy = content.ChangeRequestedBy;
                            _packVersionChange.IsNewVersionRequired = true;
                        }
                        else
                        {
                            _packVersionChange.IsNewVersionRequired = false;
                        }
                        callback(confirmation.Confirmed);
                    }
                }
                );
        }


        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // The selection count feeds CanUpdate whenever UpdateSelected is set, so each
            // selection change re-queries the command.
            _updateCommand.RaiseCanExecuteChanged();
        }
        
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackItemHeaderDTO>> callback)
            {
                // The filter is rebuilt on every search: this stock, ECO lines, the user's default
                // site, and inactive items included.
                Filter.StockId = stockId;
                Filter.LineType = Common.Enums.PackItemLineTypeEnum.ECO;
                Filter.OwnerSiteId = AuthorizationService.DefaultSiteLocationId;
                Filter.IncludeInActive = true;
                // Hidden before each search and shown again only when the new results mix active
                // and inactive items.
                ShowUpdateOption = false;
                DataService.DispatchRequest<SearchPackItemLookUpRequest, PackItemSearchResponse>(
                    new SearchPackItemLookUpRequest { EntityFilter = Filter }, (response) =>
                    {
                        // The results are handed on before checking them, so the base results are
                        // populated even when the view then navigates back.
                        callback(response);
                        if (response.Entities.Count == 0)
                        {
                            // With no linked items there is nothing to update, so the user is told
                            // and the view leaves itself.
                            RaiseNotificationRequest(StockDescriptionLabel, "There are no Items linked to this Stock item at this site");
                            GoBack();
                            return;
                        }
                        else
                        {
                            // For example, two active items and one inactive item turn the option
                            // on, while three active items leave it off.
                            if (response.Entities.Any(x=>x.IsActive))
                            {
                                if (response.Entities.Any(x => !x.IsActive))
                                {
                                    ShowUpdateOption = true;
                                }
                            }
                        }
                        // Raised even when ShowUpdateOption did not change, since its setter only
                        // raises on a change.
                        RaisePropertyChanged(() => ShowUpdateOption);
                    });
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // A missing id becomes Guid.Empty, which is then sent as the stock filter.
            stockId = GetIdFromContext(navigationContext) ?? Guid.Empty;
            // Produces a label of the form "STOCK CODE: code   (name)" from the two navigation
            // parameters.
            StockDescriptionLabel = "STOCK CODE: " + navigationContext.Parameters["StockCode"] + "   ("
                + navigationContext.Parameters["StockName"] + ")";
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void InitViewData()
        {
            _updatePackIdList = null;
            // Each load starts with quantity 1 and the "selected items" option, so the command
            // stays disabled until a row is chosen.
            Quantity = 1;
            UpdateAll = false;
            UpdateActiveOnly= false;
            UpdateInactiveOnly = false;
            UpdateSelected = true;
            base.InitViewData();
        }
        #endregion helper functions

        #region interaction requests

        /// <summary>
        /// Exposed as the interface type so the view can bind its versioning dialog trigger.
        /// </summary>
        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }
        #endregion

    }
}
