/*
 * Rejects a stock UserCode that another stock item already holds by sending a CheckScanCodeRequest
 * through ISyncDispatcherService and comparing the returned EntityId with the item's own Id. It is
 * exported through MEF as IStockUserCodeValidator, and each validation makes one dispatch call.
 */
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using FluentValidation;

namespace SyvaVan.Client.Modules.StockManagement.CustomValidation
{
    [Export(typeof(IStockUserCodeValidator))]
    public class StockUserCodeValidator : PropertyValidator, IStockUserCodeValidator
    {
        private readonly ISyncDispatcherService _dispatcherService;

        [ImportingConstructor]
        public StockUserCodeValidator(ISyncDispatcherService dispatcherService)
            : base("{PropertyName} is already in use, please change")
        {
            _dispatcherService = dispatcherService;
        }


        protected override bool IsValid(PropertyValidatorContext context)
        {
            var validContext = context.ParentContext as ValidationContext<StockFullDTO>;

            if (validContext == null) return true;

            var stockFull = validContext.InstanceToValidate;

            if (stockFull == null) return true;

            // An empty code is not looked up and passes.
            if (string.IsNullOrEmpty(stockFull.UserCode)) return true;

            var response = _dispatcherService.DispatchRequest<CheckScanCodeRequest, ScanCodeResponse>(
                new CheckScanCodeRequest {ScanCode = stockFull.UserCode});

            if (response == null) return true; // If response null we're probably not connected!!!

            // An empty Guid means no item holds the code, and a matching Id means the code belongs
            // to this item, so both pass; any other Guid fails with the "already in use" message.
            return stockFull.Id == response.EntityId ||
                   response.EntityId == System.Guid.Empty;
        }
    }
}
