/*
 * Validates an offsite store location's Description, and every check sits in the Basic rule set,
 * including the injected IOffsiteStoreLocationUniqueValidator.
 */
#region

using FluentValidation;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.Validation.Admin.CustomValidation;

#endregion

namespace SyvaVan.Common.Validation.Transfer
{
    public sealed class OffsiteStoreLocationValidator : AbstractValidator<OffsiteStoreLocationDTO>
    {
        #region Constructor

        public OffsiteStoreLocationValidator(IOffsiteStoreLocationUniqueValidator offsiteStoreLocationUniqueValidator)
        {
            // WithMessage attaches only to the Length check just before it, so a null Description
            // still gets the default NotNull message. By default, later validators in the chain
            // still run after an earlier one fails.
            RuleSet(ValidationLevel.Basic.ToString(), () => RuleFor(x => x.Description)
                                                             .NotNull()
                                                             .Length(1, 50)
                                                             .WithMessage(
                                                                          "Description must be less than or equal 50 characters")
                                                             .SetValidator(offsiteStoreLocationUniqueValidator));
        }

        #endregion
    }
}
