/*
 * Holds the constants of a FluentValidation validator for PackFullDTO: a public name, regex
 * patterns that limit which characters string fields may hold, and an error-message template.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed partial class PackValidator : AbstractValidator<PackFullDTO>
    {
        public const string VersioningValidation = "VersioningValidation";

        /// <summary>
        /// The * quantifier lets an empty string match every pattern here.
        /// </summary>
        private const string AlphaNumericRegExWithNumbering = "^[-0-9a-zA-Z]*$";

        private const string AlphaNumericRegExWithNumberingIncludingSpecial = "^[-0-9a-zA-Z~/._]*$";

        private const string AlphaNumericRegExWithNumberingIncludingSpecialAndSpace = "^[-0-9a-zA-Z~/._ ]*$";

        private const string AlphaNumericRegEx = "^[0-9a-zA-Z]*$";

        /// <summary>
        /// Only the first character may be ']', so "]A1" matches but "A]1" does not.
        /// </summary>
        private const string AlphaNumericRegExWithSpecialCharacter = @"^[\]0-9a-zA-Z][0-9a-zA-Z]*$";

        /// <summary>
        /// FluentValidation fills {PropertyName} with the failing property's name.
        /// </summary>
        private const string InActiveItemMsg = "'{PropertyName}' must be active";
    }
}
