/*
 * Validates a pack item line by its type: item lines have their GIAI code checked by an injected
 * validator, and header lines must reference a header.
 */
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed class PackItemValidator : AbstractValidator<PackItemDTO>
    {
        #region Fields
        public const string VersioningValidation = "VersioningValidation";

        private const string AlphaNumericRegEx = "^[0-9a-zA-Z]*$";
        private const string InActiveItemMsg = "'{PropertyName}' must be active";

       
        #endregion
        #region Constructors
        /// <summary>
        /// Pack Item Validator constructor
        /// </summary>
        public PackItemValidator(IPackItemGIAICodeValidator packItemGIAICodeValidator)
        {

            // Holds no rules; the GIAI and header rules below sit outside any rule set, so they
            // run only when the default rules are requested.
            this.RuleSet(ValidationLevel.Basic.ToString(),
                delegate()
                {
                });

            this.RuleFor(p => p.GIAI).SetValidator(packItemGIAICodeValidator)
                .When(s => s.LineType == PackItemLineTypeEnum.Item);

            // NotEmpty also rejects the property's default value, which NotNull alone would
            // accept.
            this.RuleFor(p => p.PackItemHeaderId).NotNull().NotEmpty().When(s => s.LineType == PackItemLineTypeEnum.Header);
        }
        #endregion
    }
}
