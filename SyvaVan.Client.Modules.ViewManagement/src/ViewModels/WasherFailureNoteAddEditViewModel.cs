/*
 * Backs the popup for adding or editing a washer failure note held as a MachineNoteFullDTO. New
 * notes take their starting values from CreateDefaultModel, while existing ones are fetched by id
 * and the navigation callback is called only once the fetched model is in place. Whether the
 * restrict-to-site option is shown is worked out on each navigation, before the base navigation
 * logic runs. Saving sends the model in a save request and passes the entity returned by the
 * server to onSaved.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Washer;
using SyvaVan.Common.Validation.Washer.CustomValidation;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof(IWasherFailureNoteAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WasherFailureNoteAddEditViewModel : AddEditRecordViewModel<MachineNoteFullDTO>,
        IWasherFailureNoteAddEditViewModel
    {
        private bool _showRestrictSiteOption;

        [ImportingConstructor]
        public WasherFailureNoteAddEditViewModel(IWasherFailureNoteTextValidator washerFailureNoteTextValidator)
        {
            // The validator is built around the injected note text validator, so text checks come
            // from whatever implementation the container supplies.
            Validator = new WasherFailureNoteValidator(washerFailureNoteTextValidator);
        }

        protected override PermissionEnum GetSavePermission()
        {
            // The permission follows the mode: an edit needs WasherFailureNoteEdit, anything else
            // WasherFailureNoteAdd.
            return IsEditing ? PermissionEnum.WasherFailureNoteEdit : PermissionEnum.WasherFailureNoteAdd;
        }

        protected override void DispatchSaveRequest(Action<MachineNoteFullDTO> onSaved)
        {
            // onSaved gets the entity from the response, not the local model, so the caller sees
            // the note as the server stored it.
            DataService.DispatchRequest<SaveMachineNoteRequest, MachineNoteResponse>(
                new SaveMachineNoteRequest { Entity = Model },
                response => { onSaved(response.Entity); });
        }

        public string Description
        {
            get => Model.Description;
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;

                    RaisePropertyChanged(() => Description);
                }
            }
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            // Set after the base call so this title is the one in place once the add path has run.
            Title = @"Add Washer Failure Note";
        }

        public bool RestrictToSite
        {
            get => Model.RestrictToSite;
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
        /// Held in a field and not on the model, so it is view state only and is not part of what
        /// gets saved.
        /// </summary>
        public bool ShowRestrictSiteOption
        {
            get => _showRestrictSiteOption;
            set
            {
                if (_showRestrictSiteOption != value)
                {
                    _showRestrictSiteOption = value;
                    RaisePropertyChanged(() => ShowRestrictSiteOption);
                }
            }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Worked out before the base call so the value is ready before base navigation loads
            // or creates the model; for example single-site gives false whatever the setting, and
            // multi-site with the setting off also gives false.
            ShowRestrictSiteOption = AuthorizationService.IsMultiSite
                                     && SettingService.GetSystemSettingBoolean(SystemSettingEnum
                                         .SiteSpecificGenericFailureNotesEnabled);

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void CreateDefaultModel()
        {
            // New notes start active with an empty description, and are always typed as washer
            // failure notes so they appear in the washer failure list rather than another's.
            Model = new MachineNoteFullDTO
            {
                IsActive = true,
                Description = string.Empty,
                MachineNoteType = MachineNoteTypeEnum.WasherFailureNote
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The title is set at once, before the fetch returns, so the popup shows edit mode
            // while loading.
            Title = "Edit Washer Failure Note";

            DataService.DispatchRequest<GetMachineNoteRequest, MachineNoteResponse>(
                new GetMachineNoteRequest { EntityId = id },
                response =>
                {
                    // Model is replaced before callback runs so anything the callback does works
                    // on the fetched note.
                    Model = response.Entity;
                    callback();
                });
        }
    }
}
