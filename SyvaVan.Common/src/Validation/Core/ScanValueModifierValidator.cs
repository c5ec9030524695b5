/*
 * Checks a scan value modifier: under the Basic rule set, Prefix and Suffix may be absent or up to
 * 10 characters, and ExampleScanValue goes to an injected duplicate validator.
 */
namespace SyvaVan.Common.Validation.Core
{
    using FluentValidation;
    using SyvaVan.Common.TransferObjects.Core;
    using SyvaVan.Common.Validation.Core.CustomValidation;

    /// <summary>
    /// This validates only the given properties on the scan value modifier.
    /// </summary>
    public sealed class ScanValueModifierValidator : AbstractValidator<ScanValueModifierFullDTO>
    {
        public ScanValueModifierValidator(IScanValueModifierDuplicateValidator modifierDuplicateValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    // Not Required
                    RuleFor(e => e.Prefix)
                        .Length(0, 10);

                    RuleFor(e => e.Suffix)
                        .Length(0, 10);
                });

            // Declared outside the rule set, so this runs with the default rules and not when only
            // Basic is requested.
            RuleFor(e => e.ExampleScanValue).SetValidator(modifierDuplicateValidator);
        }
    }
}
