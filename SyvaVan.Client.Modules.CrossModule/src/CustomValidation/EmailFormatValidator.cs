/*
 * Checks the email address on a ContactEmailDTO as a FluentValidation property validator, exported
 * through MEF as IEmailFormatValidator. A null or empty address passes and an address without an @
 * fails. Any other address is matched against a regular expression read from system settings on
 * every call. When that setting is empty, any address containing an @ passes.
 */
using FluentValidation.Validators;
using System.ComponentModel.Composition;
using System;
using FluentValidation;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Core.CustomValidation;
using System.Text.RegularExpressions;

namespace SyvaVan.Client.Modules.CrossModule.CustomValidation
{
    [Export(typeof(IEmailFormatValidator))]
    public sealed class EmailFormatValidator : PropertyValidator, IEmailFormatValidator
    {
        private readonly ISettingsService _settingsService;

        [ImportingConstructor]
        public EmailFormatValidator(ISettingsService settingsService)
            : base("Email is not in a valid format")
        {
            this._settingsService = settingsService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Starts as valid, so a parent context that is not for ContactEmailDTO passes without
            // any check.
            Boolean isValid = true;
            var validationContext = context.ParentContext as ValidationContext<ContactEmailDTO>;
            if (validationContext != null)
            {
                ContactEmailDTO contactEmailDto = validationContext.InstanceToValidate;
                if (String.IsNullOrEmpty(contactEmailDto.Email))
                    isValid = true;
                else if (contactEmailDto.Email.Contains("@") == false)
                    isValid = false;
                else
                {
                    string pattern = this._settingsService.GetSystemSettingString(SystemSettingEnum.EMAIL_FORMAT_REGEX_CHECK);
                    if (!String.IsNullOrEmpty(pattern))
                    {
                        Regex exp = new Regex(pattern);
                        // Match succeeds when the pattern matches any part of the address. The
                        // setting must anchor the pattern with ^ and $ for it to test the whole
                        // string.
                        Match match = exp.Match(contactEmailDto.Email);
                        if (!match.Success)
                            isValid = false;
                    }
                }
            }

            return isValid;
        }
    }
}
