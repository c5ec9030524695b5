/*
 * Enforces unique washer cart names by looking up the WasherCartDTO's Name through the dispatcher
 * service and failing when another cart already owns it. The rule acts only when the parent
 * context validates a WasherCartDTO and the name is non-empty; otherwise it returns true.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.Validation.Washer.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(IWasherCartNameValidator))]
    public class WasherCartValidator : PropertyValidator, IWasherCartNameValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public WasherCartValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            var validationContext = context.ParentContext as ValidationContext<WasherCartDTO>;

            if (validationContext != null)
            {
                var washerCart = validationContext.InstanceToValidate;

                if (washerCart != null && !String.IsNullOrEmpty(washerCart.Name))
                {
                    var response = _dispatcherService.DispatchRequest<GetWasherCartByNameRequest, WasherCartResponse>
                        (new GetWasherCartByNameRequest { Description = washerCart.Name });

                    // A reply with no entity, with this cart's Id or with an empty Guid Id counts
                    // as no clash.
                    return response.Entity == null || response.Entity.Id == washerCart.Id || response.Entity.Id == Guid.Empty;
                }
            }

            return true;
        }
    }
}
