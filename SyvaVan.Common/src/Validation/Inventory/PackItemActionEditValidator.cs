using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Enums;
using System;

namespace SyvaVan.Common.Validation.Inventory
{
    /// <summary>
    /// A Validator For Use By The Inventory Screen Where Items Are Edited From A Pack
    /// </summary>
    public sealed class PackItemActionEditValidator : AbstractValidator<PackItemActionEditDTO>
    {
        /// <summary>
        /// As in the remove screen, the concession rules below are outside the Basic rule set and
        /// run only with the default rules.
        /// </summary>
        public PackItemActionEditValidator()
        {
            // Unlike removal there is no quantity rule here, since an edit carries only reason,
            // type, location and label.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(t => t.Reason)
                    .NotEmpty()
                    .Length(1, 150);

                // Only the Repair and Service types require a location; any other type passes with
                // it null.
                RuleFor(t => t.RepairServiceLocationId)
                    .NotNull()
                    .When(t => (t.Type == RepairServiceTypeEnum.Repair || t.Type == RepairServiceTypeEnum.Service));

                RuleFor(t => t.PrintLabel)
                    .NotNull();
            });

            //This rule is to enforce that where the concession is
            //locked on its expiry date, that expiry date is provided
            RuleFor(nc => nc.PackConcession.ConcessionExpiryDate)
                .NotNull()
                .When(nc => nc.PackConcession != null && nc.PackConcession.LockOnConcessionExpiryDate == true);

            //This rule is to enforce if a user elects to change the  
            //concession expiry date that it does not go back into the  
            //past
            //This rule only applies to concessions that are new
            RuleFor(nc => nc.PackConcession.ConcessionExpiryDate)
                .GreaterThanOrEqualTo(nc => DateTime.Today)
                .When(nc => (nc.PackConcession != null
                             && nc.PackConcession.ConcessionExpiryDate.HasValue
                             && nc.PackConcession.Id == Guid.Empty))
                .WithMessage("Concession Expiry Date Must Be Equal To Or Greater Than Today");

            //This rule is to ensure that if either a concession expiry date
            //or a lock on that date is entered, Continue To Use Under
            //Concession must be checked
            RuleFor(nc => nc.AllowConcession)
                .Equal(true)
                .When(nc => nc.PackConcession != null && (nc.PackConcession.ConcessionExpiryDate.HasValue || nc.PackConcession.LockOnConcessionExpiryDate == true))
                .WithMessage("Continue To Use Under Concession Must Be Set If Other Concession Options Are Entered");

            // The comment holds who agreed the concession and is checked only when AllowConcession
            // is true.
            RuleFor(nc => nc.PackConcession.Comment)
               .NotNull()
               .WithMessage("Who Agreed Concession Must Be Entered, Up To 500 Characters Allowed")
               .Length(1, 500)
               .When(nc => nc.AllowConcession == true)
               .WithMessage("Who Agreed Concession Must Be Entered, Up To 500 Characters Allowed");
        }
    }
}
