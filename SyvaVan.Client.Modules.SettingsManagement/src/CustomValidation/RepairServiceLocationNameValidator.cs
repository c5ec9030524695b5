/*
 * Keeps repair service location names unique by asking the server, through the injected
 * synchronous dispatcher, for a location with the same name. The check runs only when the parent
 * context validates a RepairServiceLocationFullDTO whose Name is non-empty. Every other case
 * passes without a request. A returned match fails the rule unless it is the record being
 * validated or carries an empty Id.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;
using SyvaVan.Common.Responses.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(IRepairServiceLocationNameValidator))]
    public class RepairServiceLocationNameValidator : PropertyValidator, IRepairServiceLocationNameValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public RepairServiceLocationNameValidator(
            ISyncDispatcherService dispatcherService) : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // A parent context of another root type gives null here, and the rule then passes.
            var repairServiceLocationContext = context.ParentContext as FluentValidation.ValidationContext<RepairServiceLocationFullDTO>;
            if (repairServiceLocationContext != null)
            {
                var instance = repairServiceLocationContext.InstanceToValidate;
                // Null instances and null or empty names pass with no server call, so emptiness
                // must be caught by other rules.
                if (instance != null && !string.IsNullOrEmpty(instance.Name))
                {
                    var resultResponse =
                            _dispatcherService.DispatchRequest<GetRepairServiceLocationByNameRequest,
                                    RepairServiceLocationResponse>(new GetRepairServiceLocationByNameRequest()
                                    {
                                        Name = instance.Name,
                                    });

                    // Passes on no match, on a match with the same Id (the record being edited),
                    // or on a match whose Id is Guid.Empty. Example: record A named "North" being
                    // re-saved finds A and passes. Record C named "North" finds A and fails.
                    return resultResponse.Entity == null || resultResponse.Entity.Id == instance.Id || resultResponse.Entity.Id == Guid.Empty;

                }
            }
            return true;
        }
    }
}
