/*
 * Validates a theatre: Basic checks the name length and that a theatre group is chosen, and the
 * injected name validator runs in the default rule set outside Basic.
 */
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation.Theatre.CustomValidation;
using FluentValidation;

namespace SyvaVan.Common.Validation.Theatre 
{
  
    public sealed class TheatreValidator : AbstractValidator<TheatreFullDTO>
    {
        public TheatreValidator(ITheatreNameValidator theatreNameValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(),
                    () =>
                    {
                        RuleFor(t => t.Name)
                            .NotEmpty()
                            .Length(1, 50);

                        // The select-group message applies only to the empty-Guid check; a null id
                        // gets the library's default message.
                        RuleFor(t => t.TheatreGroupId)
                            .NotNull()
                            .NotEqual(System.Guid.Empty)
                            .WithMessage("Please select Theatre Group");
                    });

            RuleFor(t => t.Name)
                .SetValidator(theatreNameValidator);
        }
    }
}
