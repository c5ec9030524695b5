/*
 * Checks a workstation device under the Basic rule set: a default login must be set, and hospital
 * and transfer point must be chosen together, each rule giving its own message.
 */
namespace SyvaVan.Common.Validation.Core
{
    using FluentValidation;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// This validates only the given properties on the workstation device.
    /// </summary>
    public sealed class WorkstationDeviceValidator : AbstractValidator<WorkstationDeviceFullDTO>
    {
        public WorkstationDeviceValidator()
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    // Required
                    RuleFor(w => w.DefaultLoginId).
                        NotNull().
                        WithMessage("Default System Login Must Be Selected");

                    // Not Required
                    RuleFor(w => w.HospitalId).
                        NotNull().
                        When(w => w.TransferPointId.HasValue).
                        WithMessage("Hospital Must Be Selected When Transfer Point Is Selected");

                    // Mirrors the hospital rule: only TransferPointId set gives the hospital
                    // message, only HospitalId set gives this one, and both empty passes.
                    RuleFor(w => w.TransferPointId).
                        NotNull().
                        When(w => w.HospitalId.HasValue).
                        WithMessage("Transfer Point Must Be Selected When Hospital Is Selected");
                });
        }
    }
}
