/*
 * Validates a report filter's file name under the Basic ruleset: it must be present, 1 to 50
 * characters long, and accepted by an injected file-name validator.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation.Report.CustomValidation;

namespace SyvaVan.Common.Validation.Report
{
    public sealed class ReportFilterParameterValidator : AbstractValidator<ReportFilterParameterDTO>
    {
        public ReportFilterParameterValidator(IReportFilterFileNameValidator reportFilterFileNameValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    RuleFor(r => r.FileName).NotEmpty().Length(1, 50);

                    // This is a separate rule that passes the name to the injected validator.
                    RuleFor(r => r.FileName).SetValidator(reportFilterFileNameValidator);
                });
        }
    }
}
