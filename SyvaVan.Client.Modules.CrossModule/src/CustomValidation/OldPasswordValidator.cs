/*
 * Checks the old password entered on a ChangePasswordDTO by dispatching a ValidatePasswordRequest
 * through the synchronous dispatcher and using the response's IsValid flag as the result. It is
 * exported through MEF as IOldPasswordValidator. When the parent context is not for
 * ChangePasswordDTO, the check passes without a request.
 */
using FluentValidation.Validators;
using System.ComponentModel.Composition;
using System;
using FluentValidation;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Client.Modules.CrossModule.CustomValidation
{
    [Export(typeof(IOldPasswordValidator))]
    public class OldPasswordValidator : PropertyValidator, IOldPasswordValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;
        private readonly IAuthorizationService _authorizationService;

        [ImportingConstructor]
        public OldPasswordValidator(ISyncDispatcherService dispatcherService, IAuthorizationService authorizationService)
            : base("Old password is incorrect")
        {
            this._dispatcherService = dispatcherService;
            this._authorizationService = authorizationService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            Boolean isValid = true;
            var validationContext = context.ParentContext as ValidationContext<ChangePasswordDTO>;
            if (validationContext != null)
            {
                ChangePasswordDTO passwordDto = validationContext.InstanceToValidate;
                var request = new ValidatePasswordRequest() { OldPassword = passwordDto.OldPassword };
                // An empty or null OldPassword is still sent, so the dispatched check decides that
                // case. Only OldPassword goes on the request, not the DTO's Id.
                isValid = this._dispatcherService.DispatchRequest<ValidatePasswordRequest, ValidatePasswordResponse>(request).IsValid;
            }

            return isValid;
        }     
    }
}
