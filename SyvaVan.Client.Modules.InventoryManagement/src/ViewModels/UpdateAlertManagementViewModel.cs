/*
 * Runs a search screen for item alerts. Opening it shows a filter popup, and each filter change
 * reruns the search, which stops while the message text is empty. The selected alert rows feed two
 * actions. Update opens a popup with a map of alert id to pack detail id. Deactivate gathers only
 * the active selected alerts, asks for versioning details, then sends a save request and publishes
 * a null pack event. The updateData field is shared by the deactivate request and the versioning
 * callback, so it is built before the confirmation is raised.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using System.Linq;
using System.Collections.Generic;
using System;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;


namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// The region discards this view model when navigated away from, so each visit starts with
    /// fresh state.
    /// </summary>
    [Export(typeof(IUpdateAlertManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class UpdateAlertManagementViewModel : SearchResultsViewModel<AlertUpdateFilterDTO, AlertUpdateHeaderDTO>, IUpdateAlertManagementViewModel
    {
        #region Dependencies & Fields
        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _updateCommand;

        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;
        private AlertUpdateFullDTO updateData;

        [ImportingConstructor]
        public UpdateAlertManagementViewModel(ILookupsDataService dataService)
        {
            _filterCommand = new DelegateCommand(FilterAlert);
            // Enabled only while something is selected; OnSelectedResultChanged re-queries this so
            // the button tracks the selection.
            _updateCommand = new DelegateCommand(UpdateAlert, CanUpdateAlert);

            _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
        }
        #endregion

        #region Public Properties
        public override string Title { get { return "Item Alerts"; } }

        public System.Windows.Input.ICommand FilterCommand
        {
            get { return _filterCommand; }
        }

        public System.Windows.Input.ICommand UpdateCommand
        {
            get { return _updateCommand; }
        }
        #endregion Public Properties

        #region Methods

        private void FilterAlert()
        {
            // The current Filter travels with the navigation, so the popup opens on the existing
            // criteria.
            NavigateToView("PopupRegion", "UpdateAlertFilterView", null, Filter);
        }

        /// <summary>
        /// Null and empty selections both count as nothing selected.
        /// </summary>
        private bool CanUpdateAlert()
        {
            return SelectedResults != null && SelectedResults.Count() > 0;
        }
        
        private void UpdateAlert()
        {
            // Checked again here because Execute can be invoked without going through CanExecute.
            if (!CanUpdateAlert())
                return;

            AlertUpdateFullDTO updates = new AlertUpdateFullDTO();
            updates.AlertIdWithPackDetailId = new Dictionary<Guid, Guid>();
            foreach (var alert in SelectedResults)
            {
                // Dictionary.Add throws if two selected rows share the same alert Id.
                updates.AlertIdWithPackDetailId.Add(alert.Id, alert.PackDetailId);
            }
            NavigateToView("PopupRegion", "UpdateAlertView", null, updates);

        }
          
        #endregion

        #region SearchResultsViewModel Support

        /// <summary>
        /// Deactivation needs at least one active alert in the selection, so a selection of only
        /// inactive alerts disables it.
        /// </summary>
        protected override bool CanDeactivate()
        {
            if (SelectedResults != null)
                return SelectedResults.Any(p => p.AlertIsActive);
            return false;
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _updateCommand.RaiseCanExecuteChanged();
        }

        protected override void DispatchDeactivateRequest()
        {
            updateData = new AlertUpdateFullDTO();
            updateData.AlertIdWithPackDetailId = new Dictionary<Guid, Guid>();

            // Inactive alerts are skipped: three selected rows with two active ones give two
            // entries.
            foreach (var item in SelectedResults.Where(x => x.AlertIsActive))
                updateData.AlertIdWithPackDetailId.Add(item.Id, item.PackDetailId);

            updateData.IsDeactivationOnly = true;

            // The save is dispatched only from the confirmation callback. A declined confirmation
            // still saves, with IsNewVersionRequired false and no change details.
            RaiseVersioningRequest(newVersionRequired =>
            {
                updateData.IsNewVersionRequired = newVersionRequired;

                DataService.DispatchRequest<SaveAlertUpdateRequest, EmptyResponse>(
                                new SaveAlertUpdateRequest() { UpdateAlerts = updateData }, response =>
                                {
                                    OnDispatchedDeactivateRequest(response);
                                    // Publishing null after the response notifies pack subscribers
                                    // without passing a specific pack.
                                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                                });
            });

        }

        private void RaiseVersioningRequest(Action<bool> callback)
        {

            // The versioning dialog is built on an empty PackFullDTO, since no single pack is
            // being edited.
            _confirmVersioningRequest.Raise(new VersionConfirmation { Title = "Version Information", Content = new VersioningViewModel(new Common.TransferObjects.Inventory.PackFullDTO(), this.SettingService, this.AuthorizationService) },

            confirmation =>
            {
                // A cancelled dialog never invokes the callback, so nothing is sent.
                if (!confirmation.IsCancelProcess)
                {
                    if (confirmation.Confirmed)
                    {
                        VersioningViewModel component = confirmation.Content as VersioningViewModel;
                        // Writes into the shared updateData field, which DispatchDeactivateRequest
                        // fills before raising the request.
                        updateData.ChangeImplementedBy = component.ChangeImplementedBy;
                        updateData.ChangeReason = component.ChangeReason;
                        updateData.ChangeRequestedBy = component.ChangeRequestedBy;
                       
                    }
                    callback(confirmation.Confirmed);
                }
            });


           
        }
        #endregion

        #region SearchViewModel
        public override bool PerformInitialSearch
        {
            get
            {
                // No search runs on load; OnNavigatedToView opens the filter popup instead.
                return false;
            }
        }
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            FilterAlert();
        }

        
        protected override void Search()
        {
            // A null or empty message text shows a notification and skips the search.
            if (string.IsNullOrEmpty(Filter.MessageText))
            {
                RaiseNotificationRequest("Set Filter", "Please create filter for message text");
                return;
            }
            base.Search();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<AlertUpdateHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchAlertUpdateRequest, AlertUpdateSearchResponse>(
        new SearchAlertUpdateRequest { EntityFilter = Filter }, (Action<AlertUpdateSearchResponse>)callback);
        }

        public override void OnFilterChanged(AlertUpdateFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            // Every filter change triggers an immediate search, subject to the message-text check.
            this.Search();
        }
        #endregion

        #region IUpdateAlertManagementViewModel
        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }

        #endregion
    }
}
