/*
 * Runs the injected From check inside the Basic rule set. The band's other properties get no rules
 * here, so only a caller that requests Basic gets any check.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Bookings;
using SyvaVan.Common.Validation.Bookings.CustomValidation;

namespace SyvaVan.Common.Validation.Bookings
{
    public sealed class TraySetProcessingBandValidator : AbstractValidator<TraySetProcessingBandFullDTO>
    {
        public TraySetProcessingBandValidator(ITraySetProcessingBandFromValidator traySetProcessingBandFromValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // SetValidator hands the From value to the injected validator.
                RuleFor(b => b.From).SetValidator(traySetProcessingBandFromValidator);                
            });
        }
    }
}
