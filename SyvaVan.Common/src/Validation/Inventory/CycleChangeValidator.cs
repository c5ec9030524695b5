using SyvaVan.Common.TransferObjects.Admin;
using FluentValidation;

namespace SyvaVan.Common.Validation.Inventory
{

    /// <summary>
    /// Validator for CycleChangeDTO - Validation Level Basic: Mandatory and length fields
    /// </summary>
    public sealed class CycleChangeValidator : AbstractValidator<CycleChangeDTO>
    {
        /// <summary>
        /// set validation rules
        /// </summary>
        public CycleChangeValidator()
        {
            // Rules apply only when validation is invoked with the Basic rule set.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(w => w.CycleStartId).NotEmpty();
                RuleFor(w => w.CycleNoNew).NotEmpty();
                // NotEmpty already rejects empty or whitespace text; Length caps it at 100
                // characters.
                RuleFor(w => w.Reason).NotEmpty().Length(1, 100);
            });
        }
    }
}
