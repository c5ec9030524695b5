/*
 * Validates store locations. The Basic rule set checks the area id and the first two location
 * levels, building messages from the DTO's own label fields, and the default rule set hands level
 * 1 to an injected level validator.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.Stock.CustomValidation;

namespace SyvaVan.Common.Validation.Stock
{
    public sealed class StoreLocationValidator : AbstractValidator<StoreLocationFullDTO>
    {
        public StoreLocationValidator(IStoreLocationLevelValidator storeLocationLevelValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(x => x.StockAreaLocationId).NotNull();
                RuleFor(x => x.StoreLocationLevel1).NotEmpty().WithMessage(x => string.Format("{0} should not be empty.", x.label1))
                    .Length(1, 25).WithMessage(x => string.Format("{0} must be between 1 and 25 characters.", x.label1));
                // The When covers both NotNull and Length, so level 2 is checked only once level 3
                // is filled in; the last message belongs to Length.
                RuleFor(x => x.StoreLocationLevel2).NotNull().WithMessage(x => string.Format("{0} must be selected before {1} is selected", x.label2, x.label3)).Length(1, 25)
                    .When(x => !string.IsNullOrEmpty(x.StoreLocationLevel3)).WithMessage(x => string.Format("{0} must be selected before {1} is selected", x.label2, x.label3));
            });

            RuleFor(x => x.StoreLocationLevel1).SetValidator(storeLocationLevelValidator);
        }
    }
}
