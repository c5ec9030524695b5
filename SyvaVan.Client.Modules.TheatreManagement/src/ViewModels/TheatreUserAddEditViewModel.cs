/*
 * Backs the add/edit popup for a theatre user, wrapping a TheatreUserFullDTO in the inherited
 * Model. UniqueCode, Name and PermissionLevel write through to Model and notify only on change.
 * Adding starts from an active default model, editing loads the record by id before the callback
 * runs, and saving dispatches the current Model. The choice between the add and save permissions
 * depends on IsEditing.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using FluentValidation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Common.Validation.Theatre;
using SyvaVan.Common.Validation.Theatre.CustomValidation;

namespace SyvaVan.Client.Modules.TheatreManagement.ViewModels
{
    [Export(typeof(ITheatreUserAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class TheatreUserAddEditViewModel : AddEditRecordViewModel<TheatreUserFullDTO>, ITheatreUserAddEditViewModel
    {
        /// <summary>
        /// Built in the constructor with an empty action and no CanExecute predicate, so executing
        /// it never has any effect.
        /// </summary>
        private readonly DelegateCommand _suppressScanAutoEnter;
        
        [ImportingConstructor]
        public TheatreUserAddEditViewModel(ITheatreUserUniqueCodeValidator theatreUserUniqueCodeValidator, ITheatreUserNameValidator theatreUserNameValidator)
        {
            // Both injected validators are composed into one TheatreUserValidator and assigned to
            // the inherited Validator.
            Validator = new TheatreUserValidator(theatreUserUniqueCodeValidator, theatreUserNameValidator);
            _suppressScanAutoEnter = new DelegateCommand(DoNothing);
        }
        
        public ICommand SuppressScanAutoEnter => _suppressScanAutoEnter;
        private void DoNothing()
        {

        }

        /// <summary>
        /// Reads and writes go to Model, so Model must exist before any binding touches this
        /// property.
        /// </summary>
        public string UniqueCode
        {
            get => Model.UniqueCode;
            set
            {
                if (Model.UniqueCode != value)
                {
                    Model.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        public string Name
        {
            get => Model.Name;
            set
            {
                if (Model.Name != value)
                {
                    Model.Name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public string PermissionLevel
        {
            get => Model.PermissionLevel;
            set
            {
                if (Model.PermissionLevel != value)
                {
                    Model.PermissionLevel = value;
                    RaisePropertyChanged(() => PermissionLevel);
                }
            }
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            
            Title = "Add Theatre User";
        }

        protected override void CreateDefaultModel()
        {
            // Apart from IsActive being true, a new user starts with default values.
            Model = new TheatreUserFullDTO
            {
                IsActive = true
            };
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Theatre User";
            
            DataService.DispatchRequest<GetTheatreUserRequest, TheatreUserResponse>
                (new GetTheatreUserRequest { EntityId = id }, 
                    response =>
                    {
                        // Model is replaced before callback() so the caller continues with the
                        // loaded user.
                        Model = response.Entity;
                    
                        callback();
                    });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // Editing needs the save-user permission and adding needs the add-user permission.
            return IsEditing ? PermissionEnum.TheatreManagement_SaveTheatreUser : PermissionEnum.TheatreManagement_AddTheatreUser;
        }

        protected override void DispatchSaveRequest(Action<TheatreUserFullDTO> onSaved)
        {
            // The entity returned in the response, not Model, is handed to onSaved.
            DataService.DispatchRequest<SaveTheatreUserRequest, TheatreUserResponse>
                (new SaveTheatreUserRequest { Entity = Model }, response => onSaved(response.Entity));
        }
    }
}
