/*
 * Validates full autoclave transfer objects. The Basic rule set checks cycle bounds, name length,
 * required choices and the external system pairing, and hands the name and external reference
 * checks to injected validators. The sterile method rule sits outside it and runs with the default
 * rules.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.Validation.Autoclave.CustomValidation;

namespace SyvaVan.Common.Validation.Autoclave
{
    public sealed class AutoclaveValidator : AbstractValidator<AutoclaveFullDTO>
    {
        public AutoclaveValidator(IAutoclaveNameValidator autoclaveNameValidator,
            IAutoclaveExternalNameValidator autoclaveExternalNameValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(a => a.Cycle).GreaterThanOrEqualTo(1);

                // Cycle must move past the previous one, so PreviousCycle 10 requires at least 11.
                RuleFor(a => a.Cycle).GreaterThanOrEqualTo(a => a.PreviousCycle + 1);

                // The upper bound is exclusive, so a Cycle equal to MaxCycleNumber fails.
                RuleFor(a => a.Cycle).LessThan(Constants.MaxCycleNumber);

                RuleFor(a => a.Name).NotEmpty().Length(1, 60);

                RuleFor(a => a.Name).SetValidator(autoclaveNameValidator);

                RuleFor(a => a.AllowCycleReset).NotNull();

                RuleFor(a => a.AllowMultipleTrolleyLoad).NotNull();

                RuleFor(a => a.SelectProgramType).NotNull();

                RuleFor(a => a.SelectSterileMethod).NotNull().WithMessage("Prompt For Sterile Method must be selected");

                RuleFor(a => a.CycleImageRequired).NotNull();

                // Whitespace-only references skip the injected check, and any failure it reports
                // is shown with this message.
                RuleFor(a => a.ExternalMachineReference)
                .SetValidator(autoclaveExternalNameValidator)
                .WithMessage("External ID already in use")
                .When(a => !string.IsNullOrWhiteSpace(a.ExternalMachineReference), ApplyConditionTo.AllValidators);

                // With the next rule, system and reference are required together: a system with a
                // blank reference fails here, and NotEmpty also rejects whitespace-only text.
                RuleFor(w => w.ExternalMachineReference)
                .NotNull()
                .NotEmpty()
                .When(w => w.ExternalSystemId != null, ApplyConditionTo.AllValidators)
                .WithMessage("External Machine Reference required if External System selected");

                RuleFor(w => w.ExternalSystemId)
                .NotNull()
                .When(w => !string.IsNullOrWhiteSpace(w.ExternalMachineReference), ApplyConditionTo.AllValidators)
                .WithMessage("External System must be selected if External Machine Reference provided");
            });

            RuleFor(a => a.SterileMethods).NotNull().NotEmpty().WithMessage("At least one Sterile Method must be selected");
        }
    }
}
