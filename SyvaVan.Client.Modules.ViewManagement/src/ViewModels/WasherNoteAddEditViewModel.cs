/*
 * View model for the popup that adds or edits a washer machine note, built on
 * AddEditRecordViewModel through the overrides here. Adding starts from a default active washer
 * note with an empty description. Editing loads the note by id and only then calls the navigation
 * callback. Description and RestrictToSite write straight through to Model and raise change
 * notifications only when the value actually differs. Saving sends the whole Model and passes the
 * entity returned by the server on to the save callback.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel.Composition;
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
    [Export(typeof(IWasherNoteAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class WasherNoteAddEditViewModel : AddEditRecordViewModel<MachineNoteFullDTO>, IWasherNoteAddEditViewModel
    {
        private bool _showRestrictSiteOption;
        
        [ImportingConstructor]
        public WasherNoteAddEditViewModel(IWasherNoteTextValidator washerNoteTextValidator)
        {
            Validator = new WasherNoteValidator(washerNoteTextValidator);
        }

        protected override PermissionEnum GetSavePermission()
        {
            // The permission follows the mode, so a user holding only the add permission can
            // create notes but not save edits, and the reverse.
            return IsEditing ? PermissionEnum.AllowUpdateWasherNotes : PermissionEnum.AllowAddWasherNotes;
        }

        protected override void DispatchSaveRequest(Action<MachineNoteFullDTO> onSaved)
        {
            var request = new SaveMachineNoteRequest
            {
                Entity = Model
            };

            // onSaved receives the entity from the response, not the local Model, so
            // server-assigned values reach the caller.
            DataService.DispatchRequest(request, 
                (MachineNoteResponse response) => onSaved(response.Entity));
        }

        public string Description
        {
            get
            {
                return Model.Description;
            }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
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
            // The restrict-to-site option appears only when the installation is multi-site and the
            // washer restrict-to-site system setting is on. It is set before the base call so it
            // is already in place while base navigation runs.
            ShowRestrictSiteOption = AuthorizationService.IsMultiSite && SettingService.GetSystemSettingBoolean(SystemSettingEnum.EnableWasherRestrictToSite);
            
            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Add Washer Note";
        }

        protected override void CreateDefaultModel()
        {
            // Description starts as an empty string rather than null, so the Description getter
            // returns text for a new note from the start.
            Model = new MachineNoteFullDTO
            {
                IsActive = true,
                Description = string.Empty,
                MachineNoteType = MachineNoteTypeEnum.Washer
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Washer Note";

            var request = new GetMachineNoteRequest
            {
                EntityId = id
            };

            // callback runs only after the fetched note replaces Model, so whatever follows in
            // navigation works with the loaded note rather than an earlier one.
            DataService.DispatchRequest(request, (MachineNoteResponse response) =>
            {
                Model = response.Entity;
                callback();
            });
        }
    }
}
