/*
 * Validates stock item transfer objects with FluentValidation. Field presence, length and
 * non-negative checks sit in the Basic rule set, while the injected product code and GS1
 * validators sit in the default rule set, so the caller's rule set choice decides which group
 * runs.
 */
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock.CustomValidation;

namespace SyvaVan.Common.Validation.Stock
{
    public sealed class StockItemValidator : AbstractValidator<StockItemFullDTO>
    {
        public StockItemValidator(ISettingsReader settingsReader, IStockItemProductCodeValidator stockItemProductCodeValidator, IStockItemGS1Validator stockItemGS1Validator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(x => x.StockTypeName).NotEmpty().Length(1, 50);
                RuleFor(x => x.Description).NotEmpty().Length(1, 200);
                RuleFor(x => x.ManufacturerName).NotEmpty().Length(1, 50);
                RuleFor(x => x.SupplierName).NotEmpty().Length(1, 50);
                RuleFor(x => x.SupplierSKU).Length(0, 60);
                // The setting is read inside the When lambda, so each validation sees its current
                // value. When false, both NotEmpty and Length are skipped.
                RuleFor(x => x.ProductCode).NotEmpty().Length(1, 50).When(p => settingsReader.GetBooleanSetting(SettingEnum.StockModuleRequiredFieldProductCode));
                RuleFor(x => x.GS1).Length(0, 50);
                RuleFor(x => x.ShelfLife).GreaterThanOrEqualTo(0);
                RuleFor(x => x.CaseQuantity).GreaterThanOrEqualTo(0);
            });

            RuleFor(x => x.ProductCode).SetValidator(stockItemProductCodeValidator);
            // The GS1 validator is skipped for null or empty codes, unlike the product code
            // validator above.
            RuleFor(x => x.GS1).SetValidator(stockItemGS1Validator).When(x => !string.IsNullOrEmpty(x.GS1));
        }
    }
}
