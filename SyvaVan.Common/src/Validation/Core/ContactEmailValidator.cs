/*
 * Validates a contact email DTO with FluentValidation. The Basic rule set limits name and email to
 * 1–100 characters. Outside that rule set, the email goes through the injected format validator
 * and, when a system setting allows it, the whitelist validator.
 */
using SyvaVan.Common.Validation.Core.CustomValidation;
using SyvaVan.Common.TransferObjects.Core;
using FluentValidation;
using FluentValidation.Results;
using System.Net.Mail;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Validation.Core
{
    public sealed class ContactEmailValidator : AbstractValidator<ContactEmailDTO>
    {
        public ContactEmailValidator(ISettingsReader settings, IEmailFormatValidator emailFormatValidator, IEmailWhitelistValidator emailWhitelistValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(c => c.Name).Length(1,100);
                RuleFor(c => c.Email).Length(1,100);
            });

            RuleFor(c => c.Email).SetValidator(emailFormatValidator);

            // The setting is read inside the When lambda, so each validation run sees its current
            // value rather than the value at construction.
            RuleFor(c => c.Email).SetValidator(emailWhitelistValidator)
                .When(c => settings.GetSystemSettingBoolean(SystemSettingEnum.EmailEnableWhitelistValidation));
        }
    }
}
