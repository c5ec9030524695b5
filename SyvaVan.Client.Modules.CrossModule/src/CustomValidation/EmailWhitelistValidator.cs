/*
 * Asks, through the synchronous dispatcher, whether the email on a ContactEmailDTO is on the
 * approved whitelist, and fails the property with the whitelist message when the answer is no. It
 * is exported through MEF as IEmailWhitelistValidator and gets its services from the importing
 * constructor.
 */
using FluentValidation.Validators;
using System.ComponentModel.Composition;
using FluentValidation;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Client.Modules.CrossModule.CustomValidation
{
    [Export(typeof(IEmailWhitelistValidator))]
    public class EmailWhitelistValidator : PropertyValidator, IEmailWhitelistValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;
        private readonly IAuthorizationService _authorizationService;

        [ImportingConstructor]
        public EmailWhitelistValidator(ISyncDispatcherService dispatcherService, IAuthorizationService authorizationService)
            : base("Email not on approved whitelist, please see you administrator if you wish to add it")
        {
            this._dispatcherService = dispatcherService;
            this._authorizationService = authorizationService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Only a ContactEmailDTO parent context triggers the request; any other context
            // returns true without a call.
            var validationContext = context.ParentContext as ValidationContext<ContactEmailDTO>;
            if (validationContext != null)
            {
                ContactEmailDTO emailDto = validationContext.InstanceToValidate;
                var request = new ValidateEmailWhitelistRequest() { Email = emailDto.Email };
                // The request is sent even when Email is null or empty, so the dispatched answer
                // decides those cases. Its Response flag is returned directly as the verdict.
                ValidateEmailWhitelistResponse response = this._dispatcherService.DispatchRequest<ValidateEmailWhitelistRequest, ValidateEmailWhitelistResponse>(request);
                return response.Response;
            }
            return true;
        }     
    }
}
