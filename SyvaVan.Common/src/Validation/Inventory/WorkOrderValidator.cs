/*
 * Validates work order transfer objects with FluentValidation, requiring a quantity, a pack
 * scannable code and a transfer point.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed class WorkOrderValidator : AbstractValidator<WorkOrderDTO>
    {
        public WorkOrderValidator()
        {
            // These rules run only when a caller selects the Basic rule set by name.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                AddBasicRules();
            });
        }

        /// <summary>
        /// Add the basic rules
        /// </summary>
        private void AddBasicRules()
        {
            RuleFor(w => w.Quantity).NotEmpty();
            // A code of 61 or more characters fails Length.
            RuleFor(w => w.PackScannableCode).NotEmpty().Length(1, 60);
            RuleFor(w => w.TransferPointId).NotEmpty();
        }
    }
}
