using FluentValidation;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    /// <summary>
    /// validation rules for property assignments in a OperatorScanCredentialsDTO
    /// </summary>
    public sealed class OperatorScanCredentialsValidator : AbstractValidator<OperatorScanCredentialsDTO>
    {
        /// <summary>
        /// Initialises a new OperatorScanCredentialsValidator
        /// </summary>
        public OperatorScanCredentialsValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    // Only the badge username is checked here; NotEmpty rejects null, blank and
                    // whitespace-only text before the 50-character cap.
                    RuleFor(u => u.Username).NotEmpty().Length(1, 50);
                }
            );
        }
    }
}
