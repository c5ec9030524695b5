using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Autoclave;
using SyvaVan.Common.Validation.Autoclave.CustomValidation;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// The ViewModel for the Autoclave Failure Note Add and Edit View
    /// </summary>
    [Export(typeof(IAutoclaveFailureNoteAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveFailureNoteAddEditViewModel : AddEditRecordViewModel<MachineNoteFullDTO>, IAutoclaveFailureNoteAddEditViewModel
    {
        private bool _showRestrictSiteOption;

        /// <summary>
        /// Initializes a new instance of the AutoclaveFailureNoteAddEditViewModel class.
        /// </summary>
        [ImportingConstructor]
        public AutoclaveFailureNoteAddEditViewModel(IAutoclaveFailureNoteTextValidator autoclaveFailureNoteTextValidator)
        {
            // The validator is built once per instance and wraps the injected text validator, so
            // each screen checks note text through the same imported rules.
            Validator = new AutoclaveFailureNoteValidator(autoclaveFailureNoteTextValidator);
        }

        /// <summary>
        /// Returns the permission to check when saving the record.
        /// </summary>
        /// <returns>the permission to check when saving the record.</returns>
        protected override PermissionEnum GetSavePermission()
        {
            // Adding and editing are guarded by separate permissions, so a user may be allowed to
            // create notes but not change existing ones.
            return IsEditing
                ? PermissionEnum.EditAutoclaveFailureNote
                : PermissionEnum.AddAutoclaveFailureNote;
        }

        /// <summary>
        /// Called to dispatch the request to save the model
        /// </summary>
        /// <param name="onSaved">Callback to be invoked when the save has completed</param>
        protected override void DispatchSaveRequest(Action<MachineNoteFullDTO> onSaved)
        {
            // The saved entity from the response, not the local Model, is passed on, so any values
            // set during the save reach the caller.
            DataService.DispatchRequest<SaveMachineNoteRequest, MachineNoteResponse>(new SaveMachineNoteRequest { Entity = Model }, response => onSaved(response.Entity));
        }

        /// <summary>
        /// Gets or sets the Description
        /// </summary>
        public string Description
        {
            get { return Model.Description; }
            set
            {
                // The equality check stops a property-changed event when the value is unchanged,
                // so bindings don't refresh or re-validate needlessly.
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Gets or sets the RestrictToSite
        /// </summary>
        public bool RestrictToSite
        {
            get { return Model.RestrictToSite; }
            set
            {
                if (Model.RestrictToSite != value)
                {
                    Model.RestrictToSite = value;
                    RaisePropertyChanged(() => RestrictToSite);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ShowRestrictSiteOption
        /// </summary>
        public bool ShowRestrictSiteOption
        {
            get { return _showRestrictSiteOption; }
            set
            {
                if (_showRestrictSiteOption != value)
                {
                    _showRestrictSiteOption = value;
                    RaisePropertyChanged(() => ShowRestrictSiteOption);
                }
            }
        }

        /// <summary>
        /// Called when navigated to
        /// </summary>
        /// <param name="navigationContext">The navigation context</param>
        /// <param name="callback">Callback to be invoked when complete</param>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // This is set before the base navigation runs so the site option is already correct
            // when the add or edit path fills the view. It needs both a multi-site login and the
            // site-management setting.
            ShowRestrictSiteOption = AuthorizationService.IsMultiSite && SettingService.GetSystemSettingBoolean(SystemSettingEnum.AdminManageMessageSite);
            base.OnNavigatedToView(navigationContext, callback);
        }

        /// <summary>
        /// Called when navigated to for add
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            // The base call runs first and the title is set afterwards, so this title is the one
            // the view shows.
            Title = "Add Autoclave Failure Note";
        }

        /// <summary>
        /// Creates the default model
        /// </summary>
        protected override void CreateDefaultModel()
        {
            // New notes start active, with an empty description rather than null, and are always
            // typed as autoclave failure notes, since the shared note entity covers other note
            // types too.
            Model = new MachineNoteFullDTO
            {
                IsActive = true,
                Description = string.Empty,
                MachineNoteType = MachineNoteTypeEnum.AutoclaveFailureNote
            };
        }

        /// <summary>
        /// Dispatches the request to get the existing details to edit
        /// </summary>
        /// <param name="id">The id of the record to get</param>
        /// <param name="callback">The callback to invoke once the record has been loaded</param>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Autoclave Failure Note";
            DataService.DispatchRequest<GetMachineNoteRequest, MachineNoteResponse>(new GetMachineNoteRequest { EntityId = id }, response =>
            {
                // The whole Model is replaced, so the edit view works on the loaded entity. The
                // callback runs only after this, so the view never binds to a half-loaded record.
                Model = response.Entity;
                callback();
            });
        }
    }
}
