/*
 * View model for changing the password of the login known to the authorization service. It builds
 * an empty ChangePasswordDTO whose criteria come from a blocking data-service call, and the
 * OldPassword, NewPassword and Confirm properties write straight through to that model. It
 * validates with a ChangePasswordValidator built from the two injected validators. When opened for
 * adding, it asks for the login's stored password record, swaps the model for the response and
 * fetches the criteria again. Saving sends the current model and passes the entity the server
 * returns to the base class's onSaved callback.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    [Export(typeof(IChangePasswordViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class ChangePasswordViewModel : AddEditRecordViewModel<ChangePasswordDTO>, IChangePasswordViewModel
    {
        /// <summary>
        /// Display text of the password policy; it is set only as a side effect of
        /// GetPasswordCriteria, so it changes each time the criteria are fetched.
        /// </summary>
        private string _passwordPolicy;

        [ImportingConstructor]
        public ChangePasswordViewModel(IOldPasswordValidator oldPasswordValidator, IPreviousPasswordValidator previousPasswordValidator)
        {
            // The validator holds both injected validators, so checks that need the old password
            // or earlier passwords go through them rather than through this class.
            this.Validator = new ChangePasswordValidator(oldPasswordValidator, previousPasswordValidator);
        }

        public string PasswordPolicy
        {
            get { return _passwordPolicy; }
            set
            {
                if (_passwordPolicy != value)
                {
                    _passwordPolicy = value;
                    this.RaisePropertyChanged(() => this.PasswordPolicy);
                }
            }
        }

        /// <summary>
        /// The password properties have no backing fields; they read and write Model directly, so
        /// Model must exist before any binding reads them.
        /// </summary>
        public string OldPassword
        {
            get { return this.Model.OldPassword; }
            set
            {
                if (this.Model.OldPassword != value)
                {
                    this.Model.OldPassword = value;
                    this.RaisePropertyChanged(() => this.OldPassword);
                }
            }
        }

        public string NewPassword
        {
            get { return this.Model.NewPassword; }
            set
            {
                if (this.Model.NewPassword != value)
                {
                    this.Model.NewPassword = value;
                    this.RaisePropertyChanged(() => this.NewPassword);
                }
            }
        }

        public string Confirm
        {
            get { return this.Model.Confirm; }
            set
            {
                if (this.Model.Confirm != value)
                {
                    this.Model.Confirm = value;
                    this.RaisePropertyChanged(() => this.Confirm);
                }
            }

        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        protected override void CreateDefaultModel()
        {
            // Empty strings rather than nulls give the bindings and validator a value from the
            // start. The criteria use the overload that returns the response directly, so creating
            // the model waits on that request.
            this.Model = new ChangePasswordDTO
            {
                OldPassword = "",
                NewPassword = "",
                Confirm = "",
                PasswordCriteria = GetPasswordCriteria()
            };
        }

        /// <summary>
        /// Besides returning the criteria, this updates PasswordPolicy, which is why it is called
        /// both here and after the password record is loaded.
        /// </summary>
        private PasswordCriteriaDTO GetPasswordCriteria()
        {
            var passwordCriteria = this.DataService.DispatchRequest<GetPasswordCriteriaRequest, PasswordCriteriaResponse>(new GetPasswordCriteriaRequest());
            this.PasswordPolicy = passwordCriteria.PasswordCriteria.PasswordPolicy;
            return passwordCriteria.PasswordCriteria;
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // The title is set before the base navigation logic runs.
            this.Title = "Change Password for " + this.AuthorizationService.LoginFullName;

            base.OnNavigatedToView(navigationContext, callback);
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();
            // The response callback replaces the whole model, so anything typed into the default
            // model is discarded. The fetched entity then gets its criteria from a fresh request,
            // which also refreshes PasswordPolicy.
            DataService.DispatchRequest<GetPasswordForChangeRequest, PasswordForChangeResponse>(
                new GetPasswordForChangeRequest
                {
                    EntityId = this.AuthorizationService.LoginId
                },
                response =>
                {
                    this.Model = response.Entity;
                    this.Model.PasswordCriteria = GetPasswordCriteria();
                });
        }

        protected override PermissionEnum GetSavePermission()
        {
            // The base class checks this permission before saving.
            return PermissionEnum.EditPassword;
        }

        public override bool CanSave()
        {
            // Returns true unconditionally, so this class never disables saving itself.
            return true;
        }

        protected override void DispatchSaveRequest(Action<ChangePasswordDTO> onSaved)
        {
            DataService.DispatchRequest<SavePasswordForChangeRequest, PasswordForChangeResponse>(
                new SavePasswordForChangeRequest
                {
                    Entity = this.Model
                },
                response =>
                {
                    // The entity returned by the server, not the local model, goes to the base
                    // class.
                    onSaved(response.Entity);
                });
        }
    }
}
