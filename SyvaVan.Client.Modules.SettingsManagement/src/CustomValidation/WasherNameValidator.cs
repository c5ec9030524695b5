/*
 * Checks that a washer's Name is not already taken by another washer. The name is sent to the
 * server through the injected synchronous dispatcher. IsValid works only on a WasherFullDTO root
 * with a non-empty Name, and other cases pass. A returned washer fails the rule unless it has this
 * washer's Id or an empty Id.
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
    [Export(typeof(IWasherNameValidator))]
    public class WasherNameValidator : PropertyValidator, IWasherNameValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public WasherNameValidator(
            ISyncDispatcherService dispatcherService) : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Null for roots other than WasherFullDTO, which then pass.
            var washerContext = context.ParentContext as FluentValidation.ValidationContext<WasherFullDTO>;
            if (washerContext != null)
            {
                var instance = washerContext.InstanceToValidate;
                // Null washers and empty names pass without contacting the server.
                if (instance != null && !string.IsNullOrEmpty(instance.Name))
                {
                    // The washer's Name travels in the request's Description property.
                    var resultResponse =
                            _dispatcherService.DispatchRequest<GetWasherByNameRequest,
                                    WasherResponse>(new GetWasherByNameRequest()
                                    {
                                        Description = instance.Name,
                                    });

                    return resultResponse.Entity == null || resultResponse.Entity.Id == instance.Id || resultResponse.Entity.Id == Guid.Empty;

                }
            }
            return true;
        }
    }
}
