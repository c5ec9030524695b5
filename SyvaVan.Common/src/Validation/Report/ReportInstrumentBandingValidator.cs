/*
 * Checks an instrument banding setting under the Basic ruleset by passing its From value to an
 * injected validator; no other property is checked here.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation.Report.CustomValidation;

namespace SyvaVan.Common.Validation.Report
{
    public sealed class ReportInstrumentBandingValidator : AbstractValidator<InstrumentBandingSettingFullDTO>
    {
        public ReportInstrumentBandingValidator(IReportInstrumentBandingValidator reportInstrumentBandingValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    RuleFor(b => b.From).SetValidator(reportInstrumentBandingValidator);
                });
        }
    }
}
