using SyvaVan.Common.TransferObjects.Inventory;
using FluentValidation;

namespace SyvaVan.Common.Validation.Inventory
{

    /// <summary>
    /// Validator for PackPriorityFullDTO - Validation Level Basic: Mandatory and length fields
    /// </summary>
    public sealed class PackPriorityValidator : AbstractValidator<PackPriorityFullDTO>
    {
        /// <summary>
        /// set validation rules
        /// </summary>
        public PackPriorityValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // A null comment passes; only text longer than 50 characters fails.
                RuleFor(x => x.Comment).Length(0, 50);
            });
        }
    }
}
