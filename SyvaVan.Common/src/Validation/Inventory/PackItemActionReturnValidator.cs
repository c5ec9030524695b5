using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Validation.Inventory
{
    /// <summary>
    /// A Validator For Use By The Inventory Screen Where Items Are Returned To A Pack
    /// </summary>
    public sealed class PackItemActionReturnValidator : AbstractValidator<PackItemActionReturnDTO>
    {
        public PackItemActionReturnValidator()
        {
            // The empty Basic rule set keeps callers that name "Basic" working; validation still
            // succeeds with no errors.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                //There is nothing to validate once a user chooses to return
                //a pack, so the Basic rule set is left empty
            });

        }
    }
}
