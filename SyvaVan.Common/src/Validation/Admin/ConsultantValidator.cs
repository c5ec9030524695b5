/*
 * Defines the consultant checks. A named Basic rule set checks the name lengths and the Reference
 * format, chosen by the FormatGMC, FormatHCPC and FormatOther flags. The injected reference check
 * sits outside it, in FluentValidation's default rule set.
 */
using FluentValidation;

using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Common.Validation.Admin
{
    public sealed class ConsultantValidator : AbstractValidator<ConsultantFullDTO>
    {
        /// <summary>
        /// Two letters of either case, then five digits, for example "AB12345".
        /// </summary>
        private const string HCPCFormat = @"^[a-zA-Z]{2}\d{5}$";
        /// <summary>
        /// Exactly seven digits, for example "1234567"; "123456" fails.
        /// </summary>
        private const string GMCFormat = @"^\d{7}$";

        public ConsultantValidator(IConsultantReferenceValidator consultantReferenceValidator)
        {            
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(x => x.FirstName).NotNull().Length(1, 100);

                RuleFor(x => x.LastName).NotNull().Length(1, 100);

                RuleFor(x => x.Reference).NotNull().NotEmpty();
                
                RuleFor(x => x.Reference).Matches(GMCFormat).WithMessage("GMC Reference Must Be 7 Digit")
                .When(x => x.FormatGMC);
                
                RuleFor(x => x.Reference).Matches(HCPCFormat).WithMessage("HCPC Reference Must Be 2 characters and 5 digits")
                .When(x => x.FormatHCPC);

                // Each format rule has its own flag, so if several flags are true, every matching
                // rule applies.
                RuleFor(x => x.Reference).Length(1, 10).WithMessage("Reference is a maximum of 10 charaters")
                .When(x => x.FormatOther);

            });

            // This default-set rule does not run when a caller requests only the Basic rule set.
            RuleFor(x => x.Reference).SetValidator(consultantReferenceValidator);
        }
    }
}
