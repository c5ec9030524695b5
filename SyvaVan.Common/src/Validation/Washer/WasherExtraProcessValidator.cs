/*
 * Validates washer extra-process data; every rule sits in the basic-level rule set, so the rules
 * run only when a caller requests that set.
 */
using FluentValidation;
using System;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Validation.Washer
{
    public sealed class WasherExtraProcessValidator: AbstractValidator<WasherExtraProcessDTO>
    {
        public WasherExtraProcessValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                //**************************Id**********************
                RuleFor(w => w.Id).NotNull();

                // Unless a forced cycle update is flagged, cycle 5 after cycle 4 passes, but cycle
                // 4 after cycle 4 fails.
                RuleFor(w => w.CycleNo).GreaterThan(w => w.PreviousCycleNo).When(w => !w.ForceUpdateHESSDACycle);
                RuleFor(w => w.ExtraProcessActionId).NotNull().NotEqual(Guid.Empty).WithMessage("Extra Process Must Be Entered");
                // A pass or fail result is needed only when the process is neither starting nor
                // cancelling.
                RuleFor(w => w.IsPass).NotNull().When(w => !w.IsStart && !w.IsCancel).WithMessage("Pass or Fail Must Be Entered (unless cancelling process)");
                RuleFor(w => w.WasherNoteId).NotNull().When(w => w.IsCancel).WithMessage("Note Must Be Entered On Cancel");

                RuleFor(w => w.LotBatchNumber).Length(0, 50);
            });
        }
    }
}
