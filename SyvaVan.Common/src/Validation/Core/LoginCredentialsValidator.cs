using FluentValidation;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    /// <summary>
    /// validation rules for property assignments in a LoginCredentials
    /// </summary>
    public sealed class LoginCredentialsValidator : AbstractValidator<LoginCredentialsDTO>
    {
        /// <summary>
        /// Initialises a new LoginCredentialsValidator
        /// </summary>
        public LoginCredentialsValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    // Same 1-50 username rule as badge scans, so a name valid in one passes in the
                    // other.
                    RuleFor(u => u.Username).NotEmpty().Length(1, 50);
                    // The password only needs to be present; 999 characters is the upper bound.
                    RuleFor(u => u.Password).NotEmpty().Length(1, 999);
                }
            );
        }
    }
}
