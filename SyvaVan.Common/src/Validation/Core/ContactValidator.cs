/*
 * Validates a contact transfer object's text fields under the Basic rule set, checking each
 * optional field for a maximum length only when it has a value. The postcode is also matched
 * against a pattern. The email address is required only when the object's MandatoryEmail flag is
 * set, and is then checked for length and format. Rules declared inside a rule set run only when a
 * caller asks FluentValidation for that rule set by name.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    public sealed class ContactValidator : AbstractValidator<ContactFullDTO>
    {
        public ContactValidator()
        {
            // Classes such as [A-Z-[QVX]] use .NET character-class subtraction, meaning any
            // capital letter except those listed, so lowercase letters fall in none of these
            // classes.
            const string PostCodeRegEx = @"(GIR 0AA)|((([A-Z-[QVX]][0-9][0-9]?)|(([A-Z-[QVX]][A-Z-[IJZ]][0-9][0-9]?)|(([A-Z-[QVX]][0-9][A-HJKSTUW])|([A-Z-[QVX]][A-Z-[IJZ]][0-9][ABEHMNPRVWXY])))) [0-9][A-Z-[CIKMOV]]{2})";

            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(c => c.ContactName)
                .Length(1, 100)
                .When(c => !string.IsNullOrEmpty(c.ContactName));

                RuleFor(c => c.Address)
                    .Length(1, 50)
                    .When(c => !string.IsNullOrEmpty(c.Address));

                RuleFor(c => c.Town)
                    .Length(1, 25)
                    .When(c => !string.IsNullOrEmpty(c.Town));

                RuleFor(c => c.County)
                    .Length(1, 25)
                    .When(c => !string.IsNullOrEmpty(c.County));

                RuleFor(c => c.Postcode)
                    .Length(1, 9)
                    .When(c => !string.IsNullOrEmpty(c.Postcode));                

                RuleFor(c => c.Postcode)
                    .Matches(PostCodeRegEx)
                    .When(c => !string.IsNullOrEmpty(c.Postcode));

                RuleFor(c => c.Country)
                    .Length(1, 100)
                    .When(c => !string.IsNullOrEmpty(c.Country));

                RuleFor(c => c.Telephone)
                    .Length(1, 20)
                    .When(c => !string.IsNullOrEmpty(c.Telephone));

                RuleFor(c => c.Mobile)
                    .Length(1, 20)
                    .When(c => !string.IsNullOrEmpty(c.Mobile));

                RuleFor(c => c.Fax)
                    .Length(1, 20)
                    .When(c => !string.IsNullOrEmpty(c.Fax));

                // When MandatoryEmail is false, an empty address passes every email rule, because
                // the two rules below also skip empty values.
                RuleFor(c => c.EmailAddress)
                    .NotEmpty()
                    .When(c => c.MandatoryEmail);

                RuleFor(c => c.EmailAddress)
                .Length(1, 100)
                .When(c => !string.IsNullOrEmpty(c.EmailAddress));

                RuleFor(c => c.EmailAddress)
                    .EmailAddress()
                    .When(c => !string.IsNullOrEmpty(c.EmailAddress));

                RuleFor(c => c.Website)
                    .Length(1, 100)
                    .When(c => !string.IsNullOrEmpty(c.Website));
            });
        }
    }
}
