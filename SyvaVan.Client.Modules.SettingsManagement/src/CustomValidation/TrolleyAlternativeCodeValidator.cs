/*
 * Ensures a trolley's alternative code is not already registered as a scan code for another
 * entity. It sends AltCode to the server through the injected synchronous dispatcher, and the
 * response identifies the owning entity by EntityId. Only a TrolleyFullDTO root with a non-empty
 * AltCode triggers the request, and anything else passes.
 */
using System;
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.Validation.Despatch.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(ITrolleyAlternativeCodeValidator))]
    public class TrolleyAlternativeCodeValidator : PropertyValidator, ITrolleyAlternativeCodeValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public TrolleyAlternativeCodeValidator(
            ISyncDispatcherService dispatcherService) : base("{PropertyName} is already in use")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // The cast gives null for other DTO types, which then pass.
            var trolleyContext = context.ParentContext as FluentValidation.ValidationContext<TrolleyFullDTO>;
            if (trolleyContext != null)
            {
                var trolley = trolleyContext.InstanceToValidate;
                // No request is sent for a null trolley or an empty AltCode.
                if (trolley != null && !string.IsNullOrEmpty(trolley.AltCode))
                {
                    var resultResponse =
                            _dispatcherService.DispatchRequest<CheckScanCodeRequest, ScanCodeResponse>(new CheckScanCodeRequest()
                            {
                                ScanCode = trolley.AltCode,
                            });

                    // Passes when there is no response, when no entity owns the code (Guid.Empty),
                    // or when the owner is this trolley. Example: trolley T re-saving code "ALT1"
                    // gets EntityId T and passes. If "ALT1" belongs to any other entity, the rule
                    // fails.
                    return resultResponse == null || resultResponse.EntityId == Guid.Empty || trolley.Id == resultResponse.EntityId;

                }
            }
            return true;
        }
    }
}
