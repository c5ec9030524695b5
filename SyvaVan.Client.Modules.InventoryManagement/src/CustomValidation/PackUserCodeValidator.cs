/*
 * Rejects a pack's user code when the same text is already known as a scan code of another entity.
 * It uses the same lookup as the pack GIAI check: the code goes out as a CheckScanCodeRequest
 * through the injected dispatcher, and the returned EntityId is compared with the pack's PackId.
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
    [Export(typeof(IPackUserCodeValidator))]
    public sealed class PackUserCodeValidator : PropertyValidator, IPackUserCodeValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public PackUserCodeValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use as unique code, please change")
        {
            _dispatcherService = dispatcherService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            var validationContext = context.ParentContext as FluentValidation.ValidationContext<PackFullDTO>;

            if (validationContext != null)
            {
                var instanceToValidate = validationContext.InstanceToValidate;
                // Null packs and empty user codes pass without sending a request.
                if (instanceToValidate != null && !string.IsNullOrEmpty(instanceToValidate.UserCode))
                {
                    var response = _dispatcherService.DispatchRequest<CheckScanCodeRequest, ScanCodeResponse>(new CheckScanCodeRequest { ScanCode = instanceToValidate.UserCode});
                    // A missing response, an empty id or the pack's own id passes; only a match to
                    // a different entity fails.
                    return response == null || response.EntityId == System.Guid.Empty || instanceToValidate.PackId == response.EntityId;  
                }

                return true;
            }

            return true;
        }
    }
}
