using FluentValidation;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    /// <summary>
    /// validation rules for property assignments in a WorkstationLicenseSwapDTO
    /// </summary>
    public sealed class WorkstationLicenseSwapValidator : AbstractValidator<WorkstationLicenseSwapDTO>
    {
        /// <summary>
        /// Initialises a new WorkstationLicenseSwapValidator
        /// </summary>
        public WorkstationLicenseSwapValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    // For a string, NotEmpty already rejects null, so NotNull only adds its own
                    // separate message.
                    RuleFor(w => w.OldWorkstation).NotNull().NotEmpty();
                    // A licence swap needs both the old workstation and the authorising operator;
                    // neither may be blank.
                    RuleFor(w => w.AuthOperator).NotNull().NotEmpty();
                }
            );
        }
    }
}
