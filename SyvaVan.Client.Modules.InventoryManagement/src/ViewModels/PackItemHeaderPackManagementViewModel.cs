/*
 * A view model that lists pack item headers matching a filter and lets the user show the Items
 * using a header, remove the header from Items, or replace it with another header. Remove and
 * Replace first ask whether to view the affected Items. If so, they subscribe to an event and open
 * the assigned-Items popup, which publishes the chosen update; if not, they build an all-Items
 * update themselves. Replace then opens a header search popup and waits for a second event
 * carrying the new header. Both paths end in UpdatePacks, which asks for confirmation and version
 * details, sends the shared _packItemUpdateDTO to the data service and re-runs the search.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface; KeepAlive = false lets the Prism region drop this view
    /// model once its view is deactivated instead of keeping it alive.
    /// </summary>
    [Export(typeof(IPackItemHeaderPackManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class PackItemHeaderPackManagementViewModel : SearchResultsViewModel<PackItemHeaderFilterDTO, PackItemHeaderHeaderDTO>, IPackItemHeaderPackManagementViewModel
    {
        /// <summary>
        /// Raised by RaiseVersioningRequest and exposed through ConfirmVersioningRequest so the
        /// view can show the version dialog.
        /// </summary>
        private readonly InteractionRequest<Client.Infrastructure.Interactivity.VersionConfirmation> _confirmVersioningRequest;
        private DelegateCommand _removeCommand;
        private DelegateCommand _replaceCommand;
        private DelegateCommand _applyFilterCommand;
        private DelegateCommand _showAssignedCommand;
        /// <summary>
        /// The pending update, built by the remove or replace path and sent by UpdatePacks;
        /// NewHeaderId is filled in later for replacements.
        /// </summary>
        private PackItemHeaderPackUpdateDTO _packItemUpdateDTO;
        /// <summary>
        /// Created once per view model, attached to each pending update and filled in from the
        /// version dialog in RaiseVersioningRequest.
        /// </summary>
        private PackVersionChangeDTO _packVersionChange;

        [ImportingConstructor]
        public PackItemHeaderPackManagementViewModel()
        {
            // Three of these commands have can-execute predicates that depend on SelectedResult,
            // so OnSelectedResultChanged re-raises CanExecuteChanged for them.
            _removeCommand = new DelegateCommand(Remove, CanRemove);
            _applyFilterCommand = new DelegateCommand(FilterPackItemHeader);
            _showAssignedCommand = new DelegateCommand(ShowAssigned, CanShowAssigned);
            _replaceCommand = new DelegateCommand(Replace, CanReplace);
            _confirmVersioningRequest = new InteractionRequest<Client.Infrastructure.Interactivity.VersionConfirmation>();
            _packVersionChange = new PackVersionChangeDTO();
        }

        public override string Title
        {
            get { return "Headers"; }
        }

        public ICommand ShowAssignedCommand
        {
            get { return _showAssignedCommand; }
        }

        public ICommand RemoveCommand
        {
            get { return _removeCommand; }
        }

        public ICommand ApplyFilterCommand
        {
            get { return _applyFilterCommand; }
        }

        public ICommand ReplaceCommand
        {
            get { return _replaceCommand; }
        }

        public bool IsMultiSite
        {
            get { return AuthorizationService.IsMultiSite; }
        }

        /// <summary>
        /// Enabled only for an active header that is used by at least one Item for the site; for
        /// example, a UsageForSiteCount of 0 disables Remove.
        /// </summary>
        private bool CanRemove()
        {
            return SelectedResult != null && SelectedResult.IsActive && SelectedResult.UsageForSiteCount > 0;
        }

        private void Remove()
        {
            // The same rule is checked again here, because Execute can be called without first
            // checking CanExecute.
            if (!CanRemove())
            {
                throw new InvalidOperationException();
            }

            const string message = "Do you want to see the Items that are associated with this header?";
            // Choosing "View Items" (confirm = true) goes through the assigned-Items popup;
            // choosing "Remove All" skips it and removes the header from every Item.
            RaiseConfirmInteractionRequest("Remove Items", message, "View Items", "Remove All", confirm =>
            {
                if (confirm)
                {
                    // The subscription is made before navigating so the event published by the
                    // assigned view reaches OnRemoveConfirmed, which unsubscribes on its first
                    // call.
                    EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderPackUpdateDTO>>().Subscribe(OnRemoveConfirmed);
                    NavigateToAssigned("Remove");
                }
                else
                {
                    RemoveAllPacks();
                }
            });
        }

        private void OnRemoveConfirmed(PackItemHeaderPackUpdateDTO dto)
        {
            // Unsubscribing first makes the handler one-shot; a null payload ends the flow with no
            // update.
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderPackUpdateDTO>>().Unsubscribe(OnRemoveConfirmed);
            if (dto != null)
            {
                // An all-Items choice made in the assigned view goes down the same path as "Remove
                // All".
                if (dto.IsAllPacks)
                {
                    RemoveAllPacks();
                }
                else
                {
                    _packItemUpdateDTO = dto;
                    _packItemUpdateDTO.PackVersionChange = _packVersionChange;

                    StringBuilder message = new StringBuilder();                   
                    message.AppendLine("Are you sure you want to remove the following header from the " + 
                                       "selected Items?");
                    message.AppendLine("Header: " + SelectedResult.Description);

                    UpdatePacks("Remove Header From Selected Items",message.ToString());
                }
            }
        }

        private void RemoveAllPacks()
        {
            // IsRemove = true together with IsAllPacks = true asks for the header to be removed
            // from every Item, keyed by the selected header's Id.
            _packItemUpdateDTO = new PackItemHeaderPackUpdateDTO {Id = SelectedResult.Id, IsRemove = true, IsAllPacks = true, PackVersionChange = _packVersionChange};
            StringBuilder message = new StringBuilder();
            message.AppendLine("Are you sure you want to remove the selected header from all Items?");
            message.AppendLine("Header: " + SelectedResult.Description);

            UpdatePacks("Remove Header From all Items", message.ToString());            
        }

        private bool CanReplace()
        {
            // Same rule as CanRemove.
            return SelectedResult != null && SelectedResult.IsActive && SelectedResult.UsageForSiteCount > 0;
        }

        private void Replace()
        {
            if (!CanReplace())
            {
                throw new InvalidOperationException();
            }

            const string message = "Do you want to see the Items that are associated with this header?";
            RaiseConfirmInteractionRequest("Replace Items", message, "View Items", "Replace All", confirm =>
            {
                if (confirm)
                {
                    // Same one-shot subscribe-then-navigate pattern as Remove, with "Replace"
                    // passed as FromFunction.
                    EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderPackUpdateDTO>>().Subscribe(OnReplaceConfirmed);
                    NavigateToAssigned("Replace");
                }
                else
                {
                    ReplaceAllPacks();
                }
            });
        }

        private void OnReplaceConfirmed(PackItemHeaderPackUpdateDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderPackUpdateDTO>>().Unsubscribe(OnReplaceConfirmed);
            if (dto != null)
            {
                // Unlike removal, an all-Items choice arriving here is not branched on; it is kept
                // in the DTO and used by OnNewHeaderSelected to pick the message.
                _packItemUpdateDTO = dto;
                _packItemUpdateDTO.PackVersionChange = _packVersionChange;
                ReplaceSelectNewHeader();
            }
        }

        private void ReplaceAllPacks()
        {
            // IsRemove = false marks a replacement; NewHeaderId stays unset until a new header is
            // picked.
            _packItemUpdateDTO = new PackItemHeaderPackUpdateDTO { Id = SelectedResult.Id, IsRemove = false, IsAllPacks = true, PackVersionChange = _packVersionChange };
            
            ReplaceSelectNewHeader();
        }

        private void ReplaceSelectNewHeader()
        {            
            // Subscribe before opening the header search popup; OnNewHeaderSelected handles the
            // published choice once.
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderHeaderDTO>>().Subscribe(OnNewHeaderSelected);

            NavigateToView("PopupRegion", "PackItemHeaderSearchView", null);
        }

        private void OnNewHeaderSelected(PackItemHeaderHeaderDTO newHeader)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<PackItemHeaderHeaderDTO>>().Unsubscribe(OnNewHeaderSelected);

            if (newHeader != null)
            {
                // Sets the target header on whichever pending update the replace path created.
                _packItemUpdateDTO.NewHeaderId = newHeader.Id;
                PackItemHeaderHeaderDTO oldHeader = newHeader;


                StringBuilder message = new StringBuilder();
                // Only the wording and title differ; in both branches the same _packItemUpdateDTO
                // is sent.
                if (_packItemUpdateDTO.IsAllPacks)
                {                    
                    message.AppendLine("Are you sure you want to replace the selected header from all Items?");
                    message.AppendLine("Old Header: " + SelectedResult.Description);
                    message.AppendLine();
                    message.AppendLine("New Header: " + oldHeader.Description);

                    UpdatePacks("Replace Header From all Items", message.ToString());
                }
                else
                {
                    message.AppendLine("Are you sure you want to replace the header from selected Items?");

                    message.AppendLine("Old Header: " + SelectedResult.Description);
                    message.AppendLine();
                    message.AppendLine("New Header: " + oldHeader.Description);                    

                    UpdatePacks("Replace Header From selected Items", message.ToString());
                }
            }
        }

        /// <summary>
        /// Showing assigned Items needs an active selection but, unlike Remove and Replace, no
        /// usage count.
        /// </summary>
        private bool CanShowAssigned()
        {
            return SelectedResult != null && SelectedResult.IsActive;
        }

        private void ShowAssigned()
        {
            if (!CanShowAssigned())
            {
                throw new InvalidOperationException();
            }

            NavigateToAssigned("ShowAssigned");
        }

        private void NavigateToAssigned(string fromFunction)
        {
            if (!CanShowAssigned())
            {
                throw new InvalidOperationException();
            }

            // The assigned view receives the header id, its description as LabelName, and
            // FromFunction set to "Remove", "Replace" or "ShowAssigned".
            UriQuery query = new UriQuery();
            query.Add("id", SelectedResult.Id.ToString());
            query.Add("LabelName", SelectedResult.Description);
            query.Add("FromFunction", fromFunction);


            NavigateToView("PopupRegion", "PackItemHeaderAssignedPackView", query);
        }

        private void FilterPackItemHeader()
        {
            // Opens the filter popup with the current Filter passed along.
            NavigateToView("PopupRegion", "PackItemHeaderFilterView", null, Filter);
        }

        private void UpdatePacks(string header, string message)
        {
            // The update is dispatched only after this confirmation and after the version dialog
            // returns without being cancelled. The newVersionRequired flag is not read here, so
            // declining a new version still sends the request. The response triggers Search to
            // refresh the results.
            RaiseConfirmInteractionRequest(header, message,
            confirmed =>
            {
                if (confirmed)
                {
                    RaiseVersioningRequest(
                        newVersionRequired =>
                        DataService.DispatchRequest<PackItemHeaderPackUpdateRequest, PackItemHeaderPackUpdateResponse>(
                        new PackItemHeaderPackUpdateRequest
                        {
                            Entity = _packItemUpdateDTO
                        }, response => Search()));
                }
            });
        }


        /// <summary>
        /// Handles the raising of the confirmation request and manages the callback of the confirmation.
        /// </summary>
        /// <param name="callback">The method to invoke after the query has either been confirmed or cancelled.</param>
        private void RaiseVersioningRequest(Action<bool> callback)
        {
            // The dialog content is a VersioningViewModel built around a new, empty PackFullDTO.
            _confirmVersioningRequest.Raise(new Client.Infrastructure.Interactivity.VersionConfirmation
            {
                Title = "Version Information",                
                Content = new VersioningViewModel(new PackFullDTO(), SettingService, AuthorizationService, 
                                                  true)
            }, confirmation =>
            {
                // If the dialog is cancelled, the callback is never invoked, so no update request
                // is sent.
                if (!confirmation.IsCancelProcess)
                {
                    if (confirmation.Confirmed)
                    {
                        // On confirmation, three change fields are copied from the dialog and the
                        // new-version flag is set; declining only clears the flag and leaves
                        // earlier field values in place.
                        VersioningViewModel v = confirmation.Content as VersioningViewModel;
                        _packVersionChange.ChangeImplementedBy = v.ChangeImplementedBy;
                        _packVersionChange.ChangeReason = v.ChangeReason;
                        _packVersionChange.ChangeRequestedBy = v.ChangeRequestedBy;
                        _packVersionChange.IsNewVersionRequired = true;
                    }
                    else
                    {
                        _packVersionChange.IsNewVersionRequired = false;
                    }
                    callback(confirmation.Confirmed);
                }
            });
        }



        protected override void OnSelectedResultChanged()
        {
            // The base class runs first; the three commands then re-evaluate against the new
            // selection.
            base.OnSelectedResultChanged();

            _removeCommand.RaiseCanExecuteChanged();
            _replaceCommand.RaiseCanExecuteChanged();
            _showAssignedCommand.RaiseCanExecuteChanged();
        }



        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackItemHeaderHeaderDTO>> callback)
        {
            // Searches only headers that are in use, using the current Filter, and passes the
            // response straight back to the base class callback.
            DataService.DispatchRequest<SearchPackItemHeaderUsedRequest, SearchPackItemHeaderUsedResponse>(
                new SearchPackItemHeaderUsedRequest { EntityFilter = this.Filter }, response => callback(response));  
        }

        public IInteractionRequest ConfirmVersioningRequest
        {
            get
            {
                return _confirmVersioningRequest;
            }
        }
    }
}
