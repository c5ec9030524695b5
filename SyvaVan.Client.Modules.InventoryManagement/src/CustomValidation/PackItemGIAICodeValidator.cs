/*
 * Rejects a pack item's GIAI code when it is already assigned to a different entity. IsValid
 * dispatches a CheckScanCodeRequest for the code and compares the response's EntityId with the
 * item's Id, not with a pack id. MEF exports the class under IPackItemGIAICodeValidator.
 */
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;

namespace SyvaVan.Client.Modules.InventoryManagement.CustomValidation
{
    [Export(typeof(IPackItemGIAICodeValidator))]
    public sealed class PackItemGIAICodeValidator : PropertyValidator, IPackItemGIAICodeValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public PackItemGIAICodeValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use, please change")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            var validationContext = context.ParentContext as FluentValidation.ValidationContext<PackItemDTO>;

            if (validationContext != null)
            {
                var instanceToValidate = validationContext.InstanceToValidate;
                // Null items and empty codes pass without a lookup, so no request is sent for
                // them.
                if (instanceToValidate != null && !string.IsNullOrEmpty(instanceToValidate.GIAI))
                {
                    var response = _dispatcherService.DispatchRequest<CheckScanCodeRequest, ScanCodeResponse>(new CheckScanCodeRequest { ScanCode = instanceToValidate.GIAI  });
                    // Example: if the lookup returns this item's own Id the item is valid; any
                    // other non-empty id fails with the in-use message.
                    return response == null || instanceToValidate.Id == response.EntityId || response.EntityId == System.Guid.Empty; 
                }

                return true;
            }

            return true;
        }
    }
}
