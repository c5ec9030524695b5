using FluentValidation;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    /// <summary>
    /// validation rules for property assignments in a Permission
    /// </summary>
    public sealed class PermissionValidator : AbstractValidator<PermissionFullDTO>
    {
        /// <summary>
        /// Initialises a new PermissionValidator
        /// </summary>
        public PermissionValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    RuleFor(e => e.Description).NotEmpty().Length(1, 50);
                    // NotEmpty on a number rejects the default 0, and the range then allows only
                    // levels 1 to 5.
                    RuleFor(e => e.MinimumSkillLevel).NotEmpty().InclusiveBetween(Constants.MinimumSkillLevel, Constants.MaximumSkillLevel);
                }
            );
        }
    }
}
