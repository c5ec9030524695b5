/*
 * Validates a theatre product type: Basic requires a name of 1 to 50 characters, while the
 * injected name validator sits outside any rule set and so runs with the default rules.
 */
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation.Theatre.CustomValidation;
using FluentValidation;

namespace SyvaVan.Common.Validation.Theatre 
{
  
    public sealed class TheatreProductTypeValidator : AbstractValidator<TheatreProductTypeFullDTO>
    {
        public TheatreProductTypeValidator(ITheatreProductTypeNameValidator productTypeNameValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(),
                    () =>
                    {
                        RuleFor(t => t.ProductType)
                            .NotEmpty()
                            .Length(1, 50);
                    });

            RuleFor(t => t.ProductType)
                .SetValidator(productTypeNameValidator);
        }
    }
}
