/*
 * Edits one RoleFullDTO held in Model, which is either a fresh default for adding or the entity
 * returned for an id. The available permissions are loaded into AvailablePermissions as an init
 * action. AddPermission and RemovePermission move the current pick into or out of
 * Model.Permissions by building a new list each time. Description reads and writes Model directly,
 * so it needs Model to be set, and a full property-changed notice after loading refreshes every
 * binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Opened as "RoleAddEditView" by Role Management: adds a role or, with an id, edits the one
    /// GetRoleRequest loads, with the permissions to grant; saved through SaveRoleRequest once
    /// RoleValidator passes.
    /// </summary>
    [Export(typeof(IRoleAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class RoleAddEditViewModel : AddEditRecordViewModel<RoleFullDTO>, IRoleAddEditViewModel
    {
        #region Fields

        private readonly ILookupsDataService _lookupsDataService;
        /// <summary>
        /// Empty rather than null until the permissions lookup answers.
        /// </summary>
        private IList<ForeignKeyItem> _availablePermissions = new List<ForeignKeyItem>();
        private ForeignKeyItem _selectedPermission;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public RoleAddEditViewModel(ILookupsDataService lookupsDataService, IRoleDescriptionValidator roleDescriptionValidator)
        {
            _lookupsDataService = lookupsDataService;
            AddPermissionCommand = new DelegateCommand(AddPermission);
            RemovePermissionCommand = new DelegateCommand(RemovePermission);
            // RoleValidator is given the injected description check.
            Validator = new RoleValidator(roleDescriptionValidator);
        }

        #endregion

        #region Properties

        public string Description
        {
            get { return Model.Description; }
            set
            {
                // Notifying only on a real change keeps a repeated set of the same text silent.
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        public IList<ForeignKeyItem> AvailablePermissions
        {
            get { return _availablePermissions; }
            private set
            {
                _availablePermissions = value;
                RaisePropertyChanged(() => AvailablePermissions);
            }
        }

        /// <summary>
        /// The permission to grant (from AvailablePermissions) or to take away (from the model's
        /// permissions).
        /// </summary>
        public ForeignKeyItem SelectedPermission
        {
            get { return _selectedPermission; }
            set
            {
                _selectedPermission = value;
                RaisePropertyChanged(() => SelectedPermission);
            }
        }

        public ICommand AddPermissionCommand { get; private set; }

        public ICommand RemovePermissionCommand { get; private set; }

        #endregion

        #region Methods

        protected override void InitViewData()
        {
            base.InitViewData();
            // A null lookup result becomes an empty list, so the permission picker never binds to
            // null.
            AddAsyncInitAction(_lookupsDataService.GetAvailablePermissions, permissions => AvailablePermissions = permissions ?? new List<ForeignKeyItem>());
        }

        protected override void CreateDefaultModel()
        {
            // An empty description and an empty permissions list give the bound field and
            // AddPermission known starting values.
            Model = new RoleFullDTO
            {
                IsActive = true,
                Description = string.Empty,
                Permissions = new List<ForeignKeyItem>()
            };
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Role";
            // An empty property name announces that every property changed, so Description
            // re-reads the new Model.
            RaisePropertyChanged(string.Empty);
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Role";
            DataService.DispatchRequest(new GetRoleRequest { EntityId = id }, (RoleResponse response) =>
            {
                Model = response.Entity;
                callback();
                // Raised after callback, so bindings re-read the loaded role only once the base
                // has finished its part of the navigation.
                RaisePropertyChanged(string.Empty);
            });
        }

        /// <summary>
        /// The permissions list is replaced, so the view bound to Model.Permissions shows the
        /// change.
        /// </summary>
        private void AddPermission()
        {
            // A null permissions list counts as empty. For example, with permissions P and Q and R
            // picked, the result is P, Q, R; picking P again changes nothing.
            var permissions = Model.Permissions ?? new List<ForeignKeyItem>();
            if (SelectedPermission != null && !permissions.Contains(SelectedPermission))
            {
                // The list is copied and replaced rather than changed in place.
                Model.Permissions = permissions.Concat(new[] { SelectedPermission }).ToList();
                // Notifies Model rather than Permissions, so bindings that go through Model
                // re-read the new list.
                RaisePropertyChanged(() => Model);
            }
        }

        private void RemovePermission()
        {
            if (SelectedPermission != null && Model.Permissions != null)
            {
                // Drops every entry equal to the pick, so P, Q with Q picked becomes P. A pick
                // that is not in the list leaves a copy with the same items.
                Model.Permissions = Model.Permissions.Where(p => !p.Equals(SelectedPermission)).ToList();
                RaisePropertyChanged(() => Model);
            }
        }

        protected override void DispatchSaveRequest(Action<RoleFullDTO> onSaved)
        {
            DataService.DispatchRequest(new SaveRoleRequest { Entity = Model }, (RoleResponse response) =>
            {
                // onSaved receives the response's entity; the response's IsSuccess is not read
                // here.
                onSaved(response.Entity);
            });
        }

        #endregion
    }
}
