/*
 * Checks a storage cabinet extra-process entry, with every rule inside the Basic rule set, so
 * nothing runs unless that set is requested. The IsStart and IsCancel flags decide whether
 * pass/fail or a note is required.
 */
using System;
using FluentValidation;
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Validation.StorageCabinet 
{
    public sealed class StorageCabinetExtraProcessValidator : AbstractValidator<StorageCabinetExtraProcessDTO>
    {
        public StorageCabinetExtraProcessValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(),
                    () =>
                    {
                        RuleFor(w => w.Id)
                            .NotNull();


                        RuleFor(w => w.ExtraProcessActionId)
                            .NotNull()
                            .NotEqual(Guid.Empty).WithMessage("Extra Process Must Be Entered");


                        // Pass/fail is required only when the entry neither starts nor cancels the
                        // process; When covers NotNull, and the message attaches to it.
                        RuleFor(w => w.IsPass)
                            .NotNull()
                            .When(w => !w.IsStart && !w.IsCancel).WithMessage("Pass or Fail Must Be Entered (unless cancelling process)");

                        RuleFor(w => w.StorageCabinetNoteId)
                            .NotNull()
                            .When(w => w.IsCancel).WithMessage("Note Must Be Entered On Cancel");

                        RuleFor(w => w.LotBatchNumber)
                            .Length(0, 50);
                    });
        }
    }
}
