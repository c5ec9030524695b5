/*
 * Requires a supplier name of 1 to 50 non-blank characters, checked only when Basic is requested;
 * nothing runs by default.
 */
using SyvaVan.Common.TransferObjects.Admin;
using FluentValidation;

namespace SyvaVan.Common.Validation.Theatre 
{
  
    public sealed class TheatreSupplierValidator : AbstractValidator<SupplierFullDTO>
    {
        public TheatreSupplierValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(),
                    () =>
                    {
                        RuleFor(t => t.Name)
                            .NotEmpty()
                            .Length(1, 50);
                    });
        }
    }
}
