/*
 * Checks a wash area scope check record. The Basic rule set caps the brush batch number and
 * comment lengths. The three result checks sit outside any rule set, so they run under
 * FluentValidation's default rule set. Each flag decides on its own whether its matching result
 * must be present.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Validation.Washer
{
    public sealed class WashAreaScopeCheckValidator :
        AbstractValidator<WashAreaScopeCheckDTO>
    {
        public WashAreaScopeCheckValidator()
        {
            RuleSet(
                ValidationLevel.Basic.ToString(),

                () =>
                {
                    // The minimum of zero lets an empty batch number through, so only values over
                    // 50 characters fail.
                    RuleFor(w => w.BrushBatchNumber)
                        .Length(
                            0,
                            50);

                    RuleFor(w => w.Comment).Length(
                        0,
                        100);
                });

            // For example, if IsRecordLeak is true and LeakTestResult is null, the leak message is
            // reported. If the flag is false, the check is skipped.
            When(w => w.IsRecordValve,
                () => RuleFor(
                        w => w.ValveSeperationResult)
                    .NotNull().WithMessage("Valve Seperation Result Must Be Selected"));

            When(w => w.IsRecordLeak,
                () => RuleFor(
                        w => w.LeakTestResult)
                    .NotNull().WithMessage("Leak Test Result Must Be Selected"));

            When(w => w.IsRecordInspection,
                () => RuleFor(
                        w => w.VisualInspectionResult)
                    .NotNull().WithMessage("Visual Inspection Result Must Be Selected"));
        }
    }
}
