/*
 * Stops two washers from sharing an external machine reference. The reference is sent as
 * ExternalName to the server through the injected synchronous dispatcher. The lookup runs only for
 * a WasherFullDTO root with a non-empty ExternalMachineReference. A returned washer that is not
 * this one, by Id, fails the rule. Other inputs pass.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.Validation.Washer.CustomValidation;
using SyvaVan.Common.Responses.Washer;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(IWasherExternalNameValidator))]
    public class WasherExternalNameValidator : PropertyValidator, IWasherExternalNameValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public WasherExternalNameValidator(
            ISyncDispatcherService dispatcherService) : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Another root type leaves this null, and the final pass applies.
            var washerContext = context.ParentContext as FluentValidation.ValidationContext<WasherFullDTO>;
            if (washerContext != null)
            {
                var instance = washerContext.InstanceToValidate;
                // A null washer or empty reference makes no request and passes.
                if (instance != null && !string.IsNullOrEmpty(instance.ExternalMachineReference))
                {
                    // Only ExternalName is set on the request object, so the lookup is driven by
                    // the reference alone.
                    var resultResponse =
                            _dispatcherService.DispatchRequest<GetWasherByExternalNameAndSiteRequest,
                                    WasherResponse>(new GetWasherByExternalNameAndSiteRequest()
                                    {
                                        ExternalName = instance.ExternalMachineReference,
                                    });

                    // Passes for no match, a match with this washer's Id, or a match whose Id is
                    // Guid.Empty. Example: washer A keeping "M-01" finds A and passes. Washer B
                    // entering "M-01" finds A and fails.
                    return resultResponse.Entity == null || resultResponse.Entity.Id == instance.Id || resultResponse.Entity.Id == Guid.Empty;

                }
            }
            return true;
        }
    }
}
