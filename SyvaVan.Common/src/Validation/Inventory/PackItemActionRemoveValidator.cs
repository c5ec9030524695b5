using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Enums;
using System;

namespace SyvaVan.Common.Validation.Inventory
{
    /// <summary>
    /// A Validator For Use By The Inventory Screen Where Items Are Removed From A Pack
    /// </summary>
    public sealed class PackItemActionRemoveValidator : AbstractValidator<PackItemActionRemoveDTO>
    {
        /// <summary>
        /// Only the Reason, quantity, location and label rules sit in the Basic rule set; the
        /// concession rules below are outside any rule set, so they run only when the caller
        /// validates the default rules.
        /// </summary>
        public PackItemActionRemoveValidator()
        {
            // The rule set is named from the enum's ToString, so a caller must ask for "Basic" by
            // that same text or these rules are skipped.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(t => t.Reason)
                    .NotEmpty()
                    .Length(1, 150);

                // QuantityToRemove must be from 1 up to RemovableQuantity, e.g. with 4 removable,
                // 0 and 5 fail while 4 passes.
                RuleFor(t => t.QuantityToRemove)
                    .GreaterThan(0)
                    .LessThanOrEqualTo(t => t.RemovableQuantity);

                // A repair or service removal must say where it goes; other types may leave the
                // location null.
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

            // When AllowConcession is true the comment must be 1 to 500 characters, so a null or
            // empty string fails.
            RuleFor(nc => nc.PackConcession.Comment)
               .NotNull()
               .WithMessage("Who Agreed Concession Must Be Entered, Up To 500 Characters Allowed")
               .Length(1, 500)
               .When(nc => nc.AllowConcession == true)
               .WithMessage("Who Agreed Concession Must Be Entered, Up To 500 Characters Allowed");
        }
    }
}
