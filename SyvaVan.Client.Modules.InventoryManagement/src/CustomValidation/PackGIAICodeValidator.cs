/*
 * Rejects a pack's GIAI code when it already belongs to another entity. IsValid sends the code as
 * a CheckScanCodeRequest through the injected dispatcher service and compares the EntityId in the
 * response with the pack's own PackId. The class is exported under IPackGIAICodeValidator so it
 * can be imported by interface.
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
    [Export(typeof(IPackGIAICodeValidator))]
    public sealed class PackGIAICodeValidator : PropertyValidator, IPackGIAICodeValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public PackGIAICodeValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use, please change")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            var validationContext = context.ParentContext as FluentValidation.ValidationContext<PackFullDTO>;

            if (validationContext != null)
            {
                var instanceToValidate = validationContext.InstanceToValidate;
                if (instanceToValidate != null && !string.IsNullOrEmpty(instanceToValidate.GIAI))
                {
                    var response = _dispatcherService.DispatchRequest<CheckScanCodeRequest, ScanCodeResponse>(new CheckScanCodeRequest { ScanCode = instanceToValidate.GIAI });
                    // Passes when no response comes back, when the code maps to Guid.Empty, or
                    // when it maps to this pack, so re-saving a pack with its own GIAI is accepted
                    // while another entity's id fails.
                    return response == null || response.EntityId == System.Guid.Empty || instanceToValidate.PackId == response.EntityId;  
                }

                return true;
            }

            return true;
        }
    }
}
