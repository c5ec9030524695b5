/*
 * Validates a production-hours setting under the Basic ruleset: its From value goes to an injected
 * validator, and the duration must not be zero.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation.Report.CustomValidation;

namespace SyvaVan.Common.Validation.Report
{
    public sealed class ReportProductionHoursValidator : AbstractValidator<ProductionHoursSettingFullDTO>
    {
        public ReportProductionHoursValidator(IReportProductionHoursFromValidator reportProductionHoursFromValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    RuleFor(b => b.From).SetValidator(reportProductionHoursFromValidator);
                    // With Hours 0, Minutes 0 fails and Minutes 1 passes; with Hours 2, Minutes 0
                    // passes.
                    RuleFor(b => b.Minutes).GreaterThanOrEqualTo(1).When(h => h.Hours == 0);
                });
        }
    }
}
