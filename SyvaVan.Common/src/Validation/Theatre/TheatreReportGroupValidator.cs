/*
 * Validates a theatre report group DTO's Name. The Basic rule set requires 1–50 characters, and an
 * injected name validator is applied with the default rules.
 */
#region

using FluentValidation;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation.Theatre.CustomValidation;

#endregion

namespace SyvaVan.Common.Validation.Theatre
{
    public sealed class TheatreReportGroupValidator : AbstractValidator<TheatreReportGroupFullDTO>
    {
        #region Constructor

        public TheatreReportGroupValidator(ITheatreReportGroupNameValidator TheatreReportGroupNameValidator)
        {
            // NotEmpty already rejects null or whitespace names, so Length in practice adds only
            // the 50-character cap.
            RuleSet(ValidationLevel.Basic.ToString(),
                () => RuleFor(tg => tg.Name).NotEmpty().Length(1, 50));

            RuleFor(tg => tg.Name).SetValidator(TheatreReportGroupNameValidator);
        }

        #endregion
    }
}
