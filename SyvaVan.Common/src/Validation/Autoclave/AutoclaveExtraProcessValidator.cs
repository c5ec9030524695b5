/*
 * Validates an autoclave extra-process record under the Basic rule set, so these rules run only
 * when that rule set is requested; the checks depend on the record's start, cancel and
 * forced-update flags.
 */
using FluentValidation;
using FluentValidation.Results;
using System;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Common.Validation.Autoclave
{
    public sealed class AutoclaveExtraProcessValidator : AbstractValidator<AutoclaveExtraProcessDTO>
    {
        public AutoclaveExtraProcessValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(w => w.Id).NotNull();

                // Cycle numbers must move forward: 12 after 11 passes, but 11 after 11 fails.
                // Setting ForceUpdateHESSDACycle skips this check.
                RuleFor(w => w.CycleNo).GreaterThan(w => w.PreviousCycleNo).When(a => !a.ForceUpdateHESSDACycle);
                RuleFor(w => w.ExtraProcessActionId).NotNull().NotEqual(Guid.Empty).WithMessage("Extra Process Must Be Entered");
                // A pass/fail result is needed only when the record neither starts nor cancels the
                // process.
                RuleFor(w => w.IsPass).NotNull().When(w => !w.IsStart && !w.IsCancel).WithMessage("Pass or Fail Must Be Entered (unless cancelling process)");
                RuleFor(w => w.AutoclaveNoteId).NotNull().When(w => w.IsCancel).WithMessage("Note Must Be Entered On Cancel");

                RuleFor(w => w.LotBatchNumber).Length(0, 50);
            });
        }
    }
}
