/*
 * Checks workstation device defaults under the Basic rule set: a login is required, hospital and
 * transfer point must be chosen together, and phone number is capped at 50 characters.
 */
namespace SyvaVan.Common.Validation.Core
{
    using FluentValidation;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// This validates only the given properties on the workstation device defaults.
    /// </summary>
    public sealed class WorkstationDeviceDefaultsValidator : AbstractValidator<WorkstationDeviceDefaultsDTO>
    {
        public WorkstationDeviceDefaultsValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // Required
                RuleFor(w => w.LoginId).
                    NotNull().
                    WithMessage("Default System Login Must Be Selected");

                // Not Required
                RuleFor(w => w.HospitalId).
                    NotNull().
                    When(w => w.TransferPointId.HasValue).
                    WithMessage("Hospital Must Be Selected When Transfer Point Is Selected");

                // Together with the HospitalId rule above, this means that both null passes and
                // both set passes; HospitalId set with TransferPointId null fails only here.
                RuleFor(w => w.TransferPointId).
                    NotNull().
                    When(w => w.HospitalId.HasValue).
                    WithMessage("Transfer Point Must Be Selected When Hospital Is Selected");

                // FluentValidation's Length lets a null value pass, so only numbers longer than 50
                // characters fail.
                RuleFor(w => w.PhoneNumber).
                    Length(0, 50);
            });
        }
    }
}
