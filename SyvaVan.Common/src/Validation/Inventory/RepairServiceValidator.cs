/*
 * Checks a request to send a pack to repair or service, requiring a reason and a location, with
 * both rules applied only when the Basic rule set is selected.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Validation.Inventory
{
    /// <summary>
    /// A Validator For Check Setup Validation On Service And Repair
    /// </summary>
    public sealed class RepairServiceValidator : AbstractValidator<PackSendToRepairServiceDTO>
    {
        public RepairServiceValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(t => t.Reason)
                    .NotEmpty()
                    .Length(1, 150);

                // NotEmpty rejects a null or default value, stricter than the NotNull check the
                // pack item validators apply to this id.
                RuleFor(t => t.RepairServiceLocationId)
                    .NotEmpty();
            });
        }
    }
}
