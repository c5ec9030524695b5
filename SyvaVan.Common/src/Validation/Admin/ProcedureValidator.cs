/*
 * Checks a procedure's code, description and chapter in the Basic rule set. The injected code
 * check sits in the default rule set, so it runs separately from Basic.
 */
using FluentValidation;

using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Common.Validation.Admin
{
    public sealed class ProcedureValidator : AbstractValidator<ProcedureFullDTO>
    {
        public ProcedureValidator(IProcedureCodeValidator procedureCodeValidator)
        {            
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(x => x.Code).NotNull().Length(1, 100);

                // \S excludes every whitespace character, so "AB 12" and codes with tabs fail.
                RuleFor(x => x.Code).Matches(@"^\S*$")
                                    .WithMessage("Spaces in code are not allowed");

                RuleFor(x => x.Description).NotNull().Length(1, 250);

                // The custom message replaces FluentValidation's default not-null text.
                RuleFor(x => x.ChapterId).NotNull()
                                        .WithMessage("Chapter Must Be Selected");
            });

            RuleFor(x => x.Code).SetValidator(procedureCodeValidator);
        }
    }
}
