/*
 * Requires a hospital's name, reference number and short name, then runs the injected
 * reference-number check. All of these sit in the Basic rule set.
 */
using FluentValidation;

using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Common.Validation.Admin
{
    public sealed class HospitalValidator : AbstractValidator<HospitalFullDTO>
    {
        public HospitalValidator(IHospitalReferenceNumberValidator hospitalReferenceNumberValidator)
        {            
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(t => t.Name).NotEmpty();
                // NotEmpty also rejects null and whitespace-only strings.
                RuleFor(t => t.ReferenceNumber).NotEmpty();        
                RuleFor(t => t.ShortName).NotEmpty();

                // Unlike the consultant and procedure checks, the custom check runs inside Basic,
                // so requesting Basic includes it.
                RuleFor(t => t.ReferenceNumber)
                .SetValidator(hospitalReferenceNumberValidator);
            });
        }
    }
}
