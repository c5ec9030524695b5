/*
 * Checks a washer load. Basic limits note text to 250 characters when present. The cycle-number
 * rule is split across rule sets by IsCycleChangeAllowed.
 */
using FluentValidation;
using System;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Validation.Washer
{
    public sealed class WasherLoadValidator :
        AbstractValidator<WasherLoadDTO>
    {
        public WasherLoadValidator()
        {
            RuleSet(
                ValidationLevel.Basic.ToString(),
                () =>
                {
                    //If we have a note to save then validate its length
                    When(
                        w => !String.IsNullOrEmpty(w.NoteText),
                        () => RuleFor(w => w.NoteText)
                            .Length(
                                1,
                                250));

                    // Together with the rule below, a false ForceUpdateHESSDACycle always requires
                    // CycleNo to be at least MinimumCycleNo. When changes are allowed, only Basic
                    // enforces it. For example, CycleNo 5 with a minimum of 7 fails only under
                    // Basic.
                    When(
                        a => a.ForceUpdateHESSDACycle == false && a.IsCycleChangeAllowed == true,
                        () => RuleFor(a => a.CycleNo)
                                    .GreaterThanOrEqualTo(a => a.MinimumCycleNo));

                });

            When(
                   a => a.ForceUpdateHESSDACycle == false && a.IsCycleChangeAllowed == false,
                   () => RuleFor(a => a.CycleNo)
                               .GreaterThanOrEqualTo(a => a.MinimumCycleNo));
        }
    }
}
