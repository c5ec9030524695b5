/*
 * Checks a stock item's Description length as a FluentValidation property rule, exported through
 * MEF as IStockDescriptionLengthValidator. The maximum length depends on a boolean system setting
 * that is read from ISettingsService on every validation.
 */
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using FluentValidation;

namespace SyvaVan.Client.Modules.StockManagement.CustomValidation
{
    [Export(typeof(IStockDescriptionLengthValidator))]
    public sealed class StockDescriptionLengthValidator : PropertyValidator, IStockDescriptionLengthValidator
    {
        private readonly ISettingsService _settingsService;

        [ImportingConstructor]
        public StockDescriptionLengthValidator(ISettingsService settingsService)
            : base("{PropertyName} has too many characters")
        {
            _settingsService = settingsService;
        }


        protected override bool IsValid(PropertyValidatorContext context)
        {
            var validContext = context.ParentContext as ValidationContext<StockFullDTO>;

            // Passes when the rule runs outside a StockFullDTO validation, or when there is no
            // description, so only a non-empty description is length-checked.
            if (validContext == null) return true;

            var stockFull = validContext.InstanceToValidate;

            if (stockFull == null) return true;

            if (string.IsNullOrEmpty(stockFull.Description)) return true;

            //The system setting determines the maximum description length.
            var reDim = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.reimplemented_stock_add_or_edit);
            var descriptionLength = stockFull.Description.Length;

            // With the setting true the limit is 100, otherwise 60; for example, an 80-character
            // description passes in the first case and fails in the second.
            return reDim ? descriptionLength > 0 && descriptionLength <= 100 : descriptionLength > 0 && descriptionLength <= 60;
        }
    }
}
