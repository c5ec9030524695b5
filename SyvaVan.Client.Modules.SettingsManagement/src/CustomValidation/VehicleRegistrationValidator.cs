/*
 * Keeps vehicle registrations unique by looking up the entered Registration on the server through
 * the injected synchronous dispatcher. The check runs only when the parent context validates a
 * VehicleFullDTO with a non-empty Registration. A vehicle returned with a different, non-empty Id
 * fails the rule. Every other case passes without a request.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Validation.Logistics.CustomValidation;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses.Logistics;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(IVehicleRegistrationValidator))]
    public class VehicleRegistrationValidator : PropertyValidator, IVehicleRegistrationValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public VehicleRegistrationValidator(
            ISyncDispatcherService dispatcherService) : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // The cast yields null for other DTOs, and those pass.
            var registrationContext = context.ParentContext as FluentValidation.ValidationContext<VehicleFullDTO>;
            if (registrationContext != null)
            {
                // The local named registration holds the whole VehicleFullDTO, not the
                // registration string.
                var registration = registrationContext.InstanceToValidate;
                // Null vehicles or empty registrations skip the lookup and pass.
                if (registration != null && !string.IsNullOrEmpty(registration.Registration))
                {
                    var resultResponse =
                            _dispatcherService.DispatchRequest<GetVehicleByRegistrationRequest,
                                    VehicleResponse>(new GetVehicleByRegistrationRequest()
                                    {
                                        Registration = registration.Registration,
                                    });

                    // Passes if no vehicle has the registration, if the match is this vehicle by
                    // Id, or if the match's Id is Guid.Empty. Example: vehicle V re-saved with
                    // "AB12" finds V and passes. Vehicle W entering "AB12" finds V and fails.
                    return resultResponse.Entity == null || resultResponse.Entity.Id == registration.Id || resultResponse.Entity.Id == Guid.Empty;
                }
            }
            return true;
        }
    }
}
