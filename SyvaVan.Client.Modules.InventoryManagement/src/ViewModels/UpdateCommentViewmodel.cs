/*
 * Editor for a bulk update to item comments. The model arrives through the region context on
 * navigation, and edits to the comment text or the label and checklist flags mark it dirty, which
 * is required before Save can run. Saving first asks for version information through an
 * interaction request. If that is not cancelled, it copies the change details when confirmed and
 * sends the save request with IsNewVersionRequired set to the answer. Reset clears every field
 * except the comment and pack detail link.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.ViewModels;

using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    [Export(typeof(IUpdateCommentViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class UpdateCommentViewModel : AddEditRecordViewModel<PackCommentUpdateFullDTO>, IUpdateCommentViewModel
    {
        #region Fields

        readonly DelegateCommand _resetCommand;
        bool _isDirty;
        /// <summary>
        /// Character budget shown in the MessageLength counter.
        /// </summary>
        const int _messageLength = 250;
        bool isSettingUpdate;
        private readonly InteractionRequest<VersionConfirmation> _confirmVersioningRequest;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateCommentViewModel" /> class.
        /// </summary>
        public UpdateCommentViewModel()
        {
            _resetCommand = new DelegateCommand(ResetOptions);
            _confirmVersioningRequest = new InteractionRequest<VersionConfirmation>();
        }

        #endregion

        #region Properties

        public ICommand ResetCommand
        {
            get { return _resetCommand; }
        }

        public string MessageLength
        {
            // Shows remaining characters over the budget; 40 characters give "210/250", and null
            // text gives "250/250".
            get { return CommentText != null ? (_messageLength - CommentText.Length).ToString() + "/" + _messageLength.ToString() : _messageLength.ToString() + "/" + _messageLength.ToString(); }
        }

        public string CommentText
        {
            get { return Model.CommentText; }
            set
            {
                if (Model.CommentText != value)
                {
                    Model.CommentText = value;
                    RaisePropertyChanged(() => CommentText);
                    // MessageLength is derived from CommentText, so it is notified with it.
                    RaisePropertyChanged(() => MessageLength);
                    CheckForChange();
                }
            }
        }

        /// <summary>
        /// Null counts as unset in CheckForChange, while false counts as a change.
        /// </summary>
        public bool? IsLabel
        {
            get { return Model.IsLabel; }
            set
            {
                if (Model.IsLabel != value)
                {
                    Model.IsLabel = value;
                    RaisePropertyChanged(() => IsLabel);
                    CheckForChange();
                }
            }
        }

        public bool? IsCheckList
        {
            get { return Model.IsCheckList; }
            set
            {
                if (Model.IsCheckList != value)
                {
                    Model.IsCheckList = value;
                    RaisePropertyChanged(() => IsCheckList);
                    CheckForChange();
                }
            }
        }

        public Boolean IsSettingUpdate
        {
            get { return isSettingUpdate; }
        }

        #endregion

        #region Private Functions

        private void RaiseVersioningRequest(Action<bool> callback)
        {
            // The dialog content is built around a new, empty PackFullDTO, and only its change
            // fields are read back.
            _confirmVersioningRequest.Raise(new VersionConfirmation { Title = "Version Information", Content = new VersioningViewModel(new PackFullDTO(), SettingService, AuthorizationService) }, (confirmation) =>
            {
                // When the process is cancelled the callback never runs, so no save request is
                // sent.
                if (!confirmation.IsCancelProcess)
                {
                    // Change details are copied only when confirmed; a decline still calls back
                    // with false and saves without a new version.
                    if (confirmation.Confirmed)
                    {
                        var viewModel = confirmation.Content as VersioningViewModel;
                        Model.ChangeImplementedBy = viewModel.ChangeImplementedBy;
                        Model.ChangeReason = viewModel.ChangeReason;
                        Model.ChangeRequestedBy = viewModel.ChangeRequestedBy;
                    }

                    callback(confirmation.Confirmed);
                }
            });
        }

        private void ResetOptions()
        {
            // Only the link id survives; the text and both flags return to their defaults, so the
            // view is no longer dirty.
            Model = new PackCommentUpdateFullDTO
                        {
                            CommentIdWithPackDetailId = Model.CommentIdWithPackDetailId,
                        };
            // An empty property name notifies every bound property, since the whole Model was
            // replaced.
            RaisePropertyChanged(string.Empty);
            CheckForChange();
        }

        private void CheckForChange()
        {
            // Dirty if any field is set; for example, IsLabel set to false with no text still
            // counts as dirty because HasValue is true.
            if (!String.IsNullOrEmpty(CommentText) || IsLabel.HasValue || IsCheckList.HasValue)
                _isDirty = true;
            else
                _isDirty = false;
    
            SaveCommandCanExecuteChanged();
        }

        #endregion

        #region Overrides

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Dirty state and the setting flag are reset before base navigation, and the Save
            // button is refreshed to match.
            _isDirty = false;
            isSettingUpdate = false;
            SaveCommandCanExecuteChanged();
            Title = "Bulk Update to Item Comments";
            base.OnNavigatedToView(navigationContext, callback);
            // Replaces whatever base navigation left in Model with the DTO passed through the
            // region context.
            Model = GetDataFromRegionContext<PackCommentUpdateFullDTO>();
            // A missing or unparsable value leaves isSettingUpdate false.
            bool.TryParse(GetValueFromContext("IsSettingUpdate"), out isSettingUpdate);
        }

        protected override void CreateDefaultModel()
        {
            Model = new PackCommentUpdateFullDTO();
        }

        /// <summary>
        /// Left empty because the data comes from the region context rather than from loading by
        /// id.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.CanAddandUpdatePackComment;
        }

        public override bool CanSave()
        {
            // Both conditions must hold: an unchanged model cannot be saved even with permission.
            return _isDirty && base.CanSave();
        }

        protected override void DispatchSaveRequest(Action<PackCommentUpdateFullDTO> onSaved)
        {
            RaiseVersioningRequest((newVersionRequired) =>
            {
                Model.IsNewVersionRequired = newVersionRequired;

                DataService.DispatchRequest<SavePackCommentUpdateRequest, EmptyResponse>(new SavePackCommentUpdateRequest
                {
                    UpdatPackComments = Model
                }, (response) =>
                {
                    // The callback gets a fresh empty DTO, and the response content is not read.
                    onSaved(new PackCommentUpdateFullDTO());
                });
            });
        }

        public IInteractionRequest ConfirmVersioningRequest
        {
            get { return _confirmVersioningRequest; }
        }
        #endregion
    }
}
