/*
 * Edits one OperatorFullDTO held in Model, which is either a fresh default for adding or the
 * entity returned for an id. The active roles are loaded into AvailableRoles as an init action.
 * AddRole and RemoveRole move the current pick into or out of Model.Roles by building a new list
 * each time. The wrapper properties read and write Model directly, so they need Model to be set,
 * and a full property-changed notice after loading refreshes every binding.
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
    /// Opened as "OperatorAddEditView" by Operator Management: adds an operator or, with an id,
    /// edits the one GetOperatorRequest loads, with the active roles to give them; saved through
    /// SaveOperatorRequest once OperatorValidator passes.
    /// </summary>
    [Export(typeof(IOperatorAddEditViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class OperatorAddEditViewModel : AddEditRecordViewModel<OperatorFullDTO>, IOperatorAddEditViewModel
    {
        #region Fields

        private readonly ILookupsDataService _lookupsDataService;
        /// <summary>
        /// Empty rather than null until the roles lookup answers.
        /// </summary>
        private IList<ForeignKeyItem> _availableRoles = new List<ForeignKeyItem>();
        private ForeignKeyItem _selectedRole;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public OperatorAddEditViewModel(ILookupsDataService lookupsDataService,
                                        IOperatorUsernameValidator usernameValidator,
                                        IOperatorPackerRefValidator packerRefValidator)
        {
            _lookupsDataService = lookupsDataService;
            AddRoleCommand = new DelegateCommand(AddRole);
            RemoveRoleCommand = new DelegateCommand(RemoveRole);
            // OperatorValidator is given the injected username and packer-ref checks.
            Validator = new OperatorValidator(usernameValidator, packerRefValidator);
        }

        #endregion

        #region Properties

        public string Username
        {
            get { return Model.Username; }
            set
            {
                // Notifying only on a real change keeps a repeated set of the same value silent.
                if (Model.Username != value)
                {
                    Model.Username = value;
                    RaisePropertyChanged(() => Username);
                }
            }
        }

        public string FullName
        {
            get { return Model.FullName; }
            set
            {
                if (Model.FullName != value)
                {
                    Model.FullName = value;
                    RaisePropertyChanged(() => FullName);
                }
            }
        }

        /// <summary>
        /// Same pattern as the text fields: a write goes to Model and is announced only when the
        /// value differs.
        /// </summary>
        public long SkillLevel
        {
            get { return Model.SkillLevel; }
            set
            {
                if (Model.SkillLevel != value)
                {
                    Model.SkillLevel = value;
                    RaisePropertyChanged(() => SkillLevel);
                }
            }
        }

        public string PackerRef
        {
            get { return Model.PackerRef; }
            set
            {
                if (Model.PackerRef != value)
                {
                    Model.PackerRef = value;
                    RaisePropertyChanged(() => PackerRef);
                }
            }
        }

        public IList<ForeignKeyItem> AvailableRoles
        {
            get { return _availableRoles; }
            private set
            {
                _availableRoles = value;
                RaisePropertyChanged(() => AvailableRoles);
            }
        }

        /// <summary>
        /// The role to give (from AvailableRoles) or to take away (from the model's roles).
        /// </summary>
        public ForeignKeyItem SelectedRole
        {
            get { return _selectedRole; }
            set
            {
                _selectedRole = value;
                RaisePropertyChanged(() => SelectedRole);
            }
        }

        public ICommand AddRoleCommand { get; private set; }

        public ICommand RemoveRoleCommand { get; private set; }

        #endregion

        #region Methods

        protected override void InitViewData()
        {
            base.InitViewData();
            // A null lookup result becomes an empty list, so the role picker never binds to null.
            AddAsyncInitAction(_lookupsDataService.GetAllActiveRoles, roles => AvailableRoles = roles ?? new List<ForeignKeyItem>());
        }

        protected override void CreateDefaultModel()
        {
            // Empty strings and an empty roles list give the bound fields and AddRole known
            // starting values; SkillLevel and PackerRef keep their type defaults.
            Model = new OperatorFullDTO
            {
                IsActive = true,
                Username = string.Empty,
                FullName = string.Empty,
                Roles = new List<ForeignKeyItem>()
            };
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            Title = "Add Operator";
            // An empty property name announces that every property changed, so the wrappers
            // re-read the new Model.
            RaisePropertyChanged(string.Empty);
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            Title = "Edit Operator";
            DataService.DispatchRequest(new GetOperatorRequest { EntityId = id }, (OperatorResponse response) =>
            {
                Model = response.Entity;
                callback();
                // Raised after callback, so bindings re-read the loaded operator only once the
                // base has finished its part of the navigation.
                RaisePropertyChanged(string.Empty);
            });
        }

        /// <summary>
        /// The roles list is replaced, so the view bound to Model.Roles shows the change.
        /// </summary>
        private void AddRole()
        {
            // A null roles list counts as empty. For example, with roles A and B and C picked, the
            // result is A, B, C; picking A again changes nothing.
            var roles = Model.Roles ?? new List<ForeignKeyItem>();
            if (SelectedRole != null && !roles.Contains(SelectedRole))
            {
                // The list is copied and replaced rather than changed in place.
                Model.Roles = roles.Concat(new[] { SelectedRole }).ToList();
                // Notifies Model rather than Roles, so bindings that go through Model re-read the
                // new list.
                RaisePropertyChanged(() => Model);
            }
        }

        private void RemoveRole()
        {
            if (SelectedRole != null && Model.Roles != null)
            {
                // Drops every entry equal to the pick, so A, B with B picked becomes A. A pick
                // that is not in the list leaves a copy with the same items.
                Model.Roles = Model.Roles.Where(r => !r.Equals(SelectedRole)).ToList();
                RaisePropertyChanged(() => Model);
            }
        }

        protected override void DispatchSaveRequest(Action<OperatorFullDTO> onSaved)
        {
            DataService.DispatchRequest(new SaveOperatorRequest { Entity = Model }, (OperatorResponse response) =>
            {
                // onSaved receives the response's entity; the response's IsSuccess is not read
                // here.
                onSaved(response.Entity);
            });
        }

        #endregion
    }
}
