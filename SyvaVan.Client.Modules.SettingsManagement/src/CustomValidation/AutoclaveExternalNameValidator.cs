/*
 * A FluentValidation property validator that rejects an autoclave whose external machine reference
 * is already used by another autoclave. It is exported through MEF and receives a dispatcher
 * service, which it uses to send a lookup request carrying the reference and get back the matching
 * autoclave. Validation passes when no match comes back, when the match is the autoclave being
 * validated, or when the match has an empty Id.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Common.TransferObjects.Autoclave;
using FluentValidation;
using SyvaVan.Common.Validation.Autoclave.CustomValidation;

using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses.Autoclave;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(IAutoclaveExternalNameValidator))]
    public class AutoclaveExternalNameValidator : PropertyValidator, IAutoclaveExternalNameValidator
    {
        /// <summary>
        /// Used synchronously inside IsValid, so each validation with a non-empty reference makes
        /// one lookup round trip.
        /// </summary>
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public AutoclaveExternalNameValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            this._dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Only an AutoclaveFullDTO parent is checked; any other parent type, a null instance
            // or an empty reference skips the lookup and passes.
            var parentContext = context.ParentContext as ValidationContext<AutoclaveFullDTO>;

            if (parentContext != null)
            {
                AutoclaveFullDTO autoclave = parentContext.InstanceToValidate;

                if (autoclave != null)
                {
                    if (!String.IsNullOrEmpty(autoclave.ExternalMachineReference))
                    {
                        GetAutoclaveByExternalNameAndSiteRequest request = new GetAutoclaveByExternalNameAndSiteRequest()
                        {
                            ExternalName = autoclave.ExternalMachineReference
                        };
                        AutoclaveResponse response = this._dispatcherService.DispatchRequest<GetAutoclaveByExternalNameAndSiteRequest, AutoclaveResponse>(request);
                        // Example: editing autoclave A, whose reference returns A itself, passes;
                        // the same reference returning autoclave B fails with the "is already in
                        // use" message.
                        return (response.Entity == null || response.Entity.Id == autoclave.Id || response.Entity.Id == Guid.Empty);
                    }
                }
            }
            return true;
        }
    }
}
