/*
 * Validates a theatre user DTO. The Basic rule set requires a name, a permission level and a
 * unique code, while injected validators check the code and the name with the default rules.
 */
#region

using FluentValidation;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Validation.Theatre.CustomValidation;

#endregion

namespace SyvaVan.Common.Validation.Theatre
{
    public sealed class TheatreUserValidator : AbstractValidator<TheatreUserFullDTO>
    {
        #region Constructor

        public TheatreUserValidator(ITheatreUserUniqueCodeValidator theatreUserUniqueCodeValidator,
            ITheatreUserNameValidator theatreUserNameValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(tu => tu.Name).NotEmpty();
                RuleFor(tu => tu.PermissionLevel).NotEmpty();
                RuleFor(tu => tu.UniqueCode).NotEmpty();
            });

            // These two rules sit outside the Basic set, so a request for Basic alone skips them.
            RuleFor(tu => tu.UniqueCode).SetValidator(theatreUserUniqueCodeValidator);
            RuleFor(tu => tu.Name).SetValidator(theatreUserNameValidator);
        }

        #endregion
    }
}
