/*
 * Lists item comments that match a filter and lets the user pick results to update comment text,
 * update label and checklist settings, or deactivate them. Opening the view shows the filter popup
 * at once, and no search runs until OnFilterChanged receives a filter with comment text. Both
 * update commands share a check that warns when a selected comment is in position 3. They then
 * navigate to an update popup with a map from comment to pack detail and an IsSettingUpdate flag.
 * Deactivation builds the same map into the updateData field, asks for version information, and
 * dispatches the save directly.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Not kept alive in the region, so each navigation creates a fresh instance with no selection.
    /// </summary>
    [Export(typeof(IUpdateCommentManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class UpdateCommentManagementViewModel : SearchResultsViewModel<PackCommentUpdateFilterDTO, PackCommentUpdateHeaderDTO>, IUpdateCommentManagementViewModel
    {
        #region Declarations

        private readonly DelegateCommand _filterCommand;
        private readonly DelegateCommand _updateCommentCommand;
        private readonly DelegateCommand _updateSettingCommand;

        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;
        /// <summary>
        /// Holds the deactivation payload between DispatchDeactivateRequest and the versioning
        /// callback, which writes the change details into it.
        /// </summary>
        private PackCommentUpdateFullDTO updateData;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public UpdateCommentManagementViewModel(ILookupsDataService dataService)
        {
            _filterCommand = new DelegateCommand(FilterComment);
            // Both update commands are enabled only while results are selected;
            // OnSelectedResultChanged re-evaluates them.
            _updateCommentCommand = new DelegateCommand(UpdateComment, CanUpdateComment);
            _updateSettingCommand = new DelegateCommand(UpdateSetting, CanUpdateSetting);

            _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
        }

        #endregion

        #region IUpdateCommentManagementViewModel Members

        public override string Title
        {
            get
            {
                return "Item Comments";
            }
        }

        public ICommand FilterCommand
        {
            get
            {
                return _filterCommand;
            }
        }

        public ICommand UpdateCommentCommand
        {
            get
            {
                return _updateCommentCommand;
            }
        }

        public ICommand UpdateSettingCommand
        {
            get
            {
                return _updateSettingCommand;
            }
        }

        #endregion

        #region Command handlers
        private void FilterComment()
        {
            // Passes the current Filter as navigation context to the filter popup.
            NavigateToView("PopupRegion", "UpdateCommentFilterView", null, Filter);
        }

        private bool CanUpdateComment()
        {
            return SelectedResults != null && SelectedResults.Count() > 0;
        }
        private void UpdateComment()
        {
            // Repeats the can-execute check so that a direct Execute call with nothing selected
            // does nothing.
            if (!CanUpdateComment())
            {
                return;
            }            
            CheckForWarning(false);
        }

        private bool CanUpdateSetting()
        {
            return SelectedResults != null && SelectedResults.Count() > 0;
        }

        private void UpdateSetting()
        {
            if (!CanUpdateSetting())
            {
                return;
            }            
            CheckForWarning(true);
        }

        private void CheckForWarning(bool isSettingUpdate)
        {
            // Any position 3 comment triggers the confirmation, even for a comment text update.
            // Declining stops the update entirely.
            if (SelectedResults.Any(x => x.CommentNumber == 3))
            {
                string msg = "The selection includes Comments with Position 3." + System.Environment.NewLine
                                    + "Label and Checklist setting changes will only be applied to Position 1 and 2." + System.Environment.NewLine
                                    + System.Environment.NewLine + "Do you want to continue?";
                RaiseConfirmInteractionRequest("Update", msg, (confirm) =>
                {
                    if (confirm)
                    {
                        Update(isSettingUpdate);
                    }
                });
                // Returning here keeps Update from running twice, because the confirmed path calls
                // it from the callback.
                return;
            }
            Update(isSettingUpdate);
        }

        private void Update(bool isSettingUpdate)
        {
            PackCommentUpdateFullDTO fullData = new PackCommentUpdateFullDTO();
            fullData.CommentIdWithPackDetailId = new System.Collections.Generic.Dictionary<System.Guid, System.Guid>();
            foreach (PackCommentUpdateHeaderDTO h in SelectedResults)
            {
                // Dictionary.Add throws on a duplicate key, so each selected result must have a
                // distinct Id.
                fullData.CommentIdWithPackDetailId.Add(h.Id, h.PackDetailId);
            }            
            var uriQuery = new UriQuery();
            // The flag travels as a string query value, "True" or "False", from bool.ToString().
            uriQuery.Add("IsSettingUpdate", isSettingUpdate.ToString());
            NavigateToView("PopupRegion", "UpdateCommentView", uriQuery, fullData);
        }

        #endregion

        #region Version

        private void RaiseVersioningRequest(Action<bool> callback)
        {
            // A blank PackFullDTO seeds the versioning dialog.
            VersioningViewModel versionModel = new VersioningViewModel(new PackFullDTO(), SettingService, AuthorizationService);
            this._confirmVersioningRequest.Raise(new VersionConfirmation { Title = "Version Information", Content = versionModel }, confirmation =>
            {
                // A cancelled dialog invokes no callback, so nothing is saved. Otherwise the
                // callback receives Confirmed, and only a confirmed answer copies the change
                // details into updateData.
                if (!confirmation.IsCancelProcess)
                {
                    if (confirmation.Confirmed)
                    {
                        VersioningViewModel vm = confirmation.Content as VersioningViewModel;

                        updateData.ChangeImplementedBy = vm.ChangeImplementedBy;
                        updateData.ChangeReason = vm.ChangeReason;
                        updateData.ChangeRequestedBy = vm.ChangeRequestedBy;
                    }

                    callback.Invoke(confirmation.Confirmed);
                }
            });
        }        
        #endregion Version

        #region Helper methods for Save Logic

        /// <summary>
        /// The parameter shadows the field. When called from DispatchDeactivateRequest, both refer
        /// to the same object, so the details written by RaiseVersioningRequest reach the request.
        /// </summary>
        private void RaiseVersionAndSaveChanges(PackCommentUpdateFullDTO updateData)
        {
            RaiseVersioningRequest((newVersionRequired) =>
            {
                // A confirmed dialog marks a new version as required; an unconfirmed one still
                // saves, without a new version.
                updateData.IsNewVersionRequired = newVersionRequired;

                DataService.DispatchRequest<SavePackCommentUpdateRequest, EmptyResponse>(new SavePackCommentUpdateRequest() { UpdatPackComments = updateData },
                    response =>
                    {
                        // After the response, the base deactivation handling runs and a
                        // PackFullDTO event is published with a null payload.
                        OnDispatchedDeactivateRequest(response);
                        EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<PackFullDTO>>().Publish(null);
                    });
            });
        }
        #endregion

        #region OverriddenMembers
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _updateCommentCommand.RaiseCanExecuteChanged();
            _updateSettingCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// No search runs on load; results appear only after a valid filter is applied.
        /// </summary>
        public override bool PerformInitialSearch
        {
            get
            {
                return false;
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Opens the filter popup straight after the base navigation handling.
            FilterComment();
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackCommentUpdateHeaderDTO>> callback)
        {
            DataService.DispatchRequest<SearchPackCommentUpdateRequest, PackCommentUpdateSearchResponse>(new SearchPackCommentUpdateRequest { EntityFilter = Filter }, callback);
        }

        public override void OnFilterChanged(PackCommentUpdateFilterDTO filter)
        {
            // A filter without comment text is rejected with a notice, and it is neither passed to
            // the base class nor searched.
            if (string.IsNullOrEmpty(filter.CommentText))
            {
                RaiseNotificationRequest("Set Filter", "Please create filter for comment text");
                return;
            }
            
            base.OnFilterChanged(filter);
            Search();
        }

        /// <summary>
        /// Deactivation needs a selection, the same rule the update commands use.
        /// </summary>
        protected override bool CanDeactivate()
        {
            return SelectedResults != null && SelectedResults.Count() > 0;
        }

        protected override void DispatchDeactivateRequest()
        {
            updateData = new PackCommentUpdateFullDTO();
            updateData.CommentIdWithPackDetailId = new System.Collections.Generic.Dictionary<Guid, Guid>();
            foreach (PackCommentUpdateHeaderDTO h in SelectedResults)
            {
                updateData.CommentIdWithPackDetailId.Add(h.Id, h.PackDetailId);
            }            
            // Marks the payload as a deactivation rather than a comment or setting edit.
            updateData.IsDeactivationOnly = true;
            RaiseVersionAndSaveChanges(updateData);
        }
        #endregion

        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }
    }
}
