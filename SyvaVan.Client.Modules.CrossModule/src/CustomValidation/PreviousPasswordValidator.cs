/*
 * Rejects a new password on a ChangePasswordDTO that has been used before, by dispatching a
 * PreviousPasswordCheckRequest that carries the new password and the DTO's Id as LoginId. Null or
 * empty new passwords pass without a request, as do contexts that are not for ChangePasswordDTO.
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
    [Export(typeof(IPreviousPasswordValidator))]
    public class PreviousPasswordValidator : PropertyValidator, IPreviousPasswordValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;
        private readonly IAuthorizationService _authorizationService;

        [ImportingConstructor]
        public PreviousPasswordValidator(ISyncDispatcherService dispatcherService, IAuthorizationService authorizationService)
            : base("Password has been used previously")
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
                if (!String.IsNullOrEmpty(passwordDto.NewPassword))
                {
                    // The DTO's Id is passed as LoginId, so Id must identify the login whose
                    // password history is checked.
                    var request = new PreviousPasswordCheckRequest()
                        {
                            Password = passwordDto.NewPassword,
                            LoginId = passwordDto.Id
                        };
                    PreviousPasswordResponse response = this._dispatcherService.DispatchRequest<PreviousPasswordCheckRequest, PreviousPasswordResponse>(request);
                    // Inverted because the response reports reuse: Response true gives isValid
                    // false, which raises the base message.
                    isValid = !response.Response;
                }
            }
            return isValid;
        }     
    }
}
