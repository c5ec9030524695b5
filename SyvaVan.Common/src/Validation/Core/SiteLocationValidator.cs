/*
 * Defines FluentValidation rules for a site location DTO. A named Basic rule set checks required
 * fields and lengths, and drops the contact, GIAI reference and unit acronym requirements for loan
 * sites. Two injected validators check description and short code in the default rule set.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation.Core.CustomValidation;

namespace SyvaVan.Common.Validation.Core
{
    /// <summary>
    /// validation rules for property assignments in a SiteLocation
    /// </summary>
    public sealed class SiteLocationValidator : AbstractValidator<SiteLocationFullDTO>
    {
        /// <summary>
        /// Initialises a new SiteLocationValidator
        /// </summary>
        /// <param name="siteLocationDescriptionValidator">Site Location Description validator</param>
        /// <param name="siteLocationShortCodeValidator">Site Location short code validator</param>
        public SiteLocationValidator(ISiteLocationDescriptionValidator siteLocationDescriptionValidator, ISiteLocationShortCodeValidator siteLocationShortCodeValidator)
        {
            // These rules run only when a caller asks for the Basic rule set by name.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    RuleFor(t => t.Description).NotEmpty().Length(1, 50);
                    RuleFor(t => t.ShortCode).NotEmpty().Length(1, 8);
                    RuleFor(t => t.ContactName).NotEmpty().Length(1, 100).When(t => !t.IsLoanSite);
                    RuleFor(t => t.GIAISiteReference).NotEmpty().Length(1, 20).When(t => !t.IsLoanSite);
                    RuleFor(t => t.UnitAcronym).Length(0, 10);
                    // The length cap above always applies; an empty acronym fails only for
                    // non-loan sites.
                    RuleFor(t => t.UnitAcronym).NotEmpty().When(t => !t.IsLoanSite);
                    RuleFor(t => t.GIAIPrefix).Length(0, 10);
                    RuleFor(t => t.GLNPrefix).Length(0, 11);
                    // Null or empty skips the check; "AB" passes, while "A" or "ABCD" fails.
                    RuleFor(t => t.PackCodePrefix).Length(2, 3).When(t => ((
                        t.PackCodePrefix != null) && (t.PackCodePrefix.Length > 0))).WithMessage("Item code prefix must be 2 or 3 characters when set");
                }
            );

            // Outside any named rule set, so it runs when no rule set is chosen, not when only
            // Basic is requested.
            RuleFor(t => t.Description).SetValidator(siteLocationDescriptionValidator);
            RuleFor(t => t.ShortCode).SetValidator(siteLocationShortCodeValidator);
        }
    }
}
