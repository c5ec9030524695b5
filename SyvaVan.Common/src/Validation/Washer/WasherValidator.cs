/*
 * Checks a washer transfer object with FluentValidation. The constructor registers a named Basic
 * rule set for cycle numbers, the name, required flags and the pairing of external system with
 * machine reference, plus rules outside that set for item-load and site validations, which apply
 * only when SaveProcess is "AddEdit". Name and external-name checks go to the injected validators.
 */
using FluentValidation;
using SyvaVan.Common.Validation.Washer.CustomValidation;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Validation.Washer
{
    public sealed class WasherValidator : AbstractValidator<WasherFullDTO>
    {
        public WasherValidator(ISettingsReader settingsReader, IWasherNameValidator washerNameValidator, IWasherExternalNameValidator washerExternalNameValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                RuleFor(w => w.Cycle).GreaterThanOrEqualTo(1);
                // Compared against PreviousCycle + 1, so a PreviousCycle of 41 requires a Cycle of
                // at least 42; with the surrounding rules Cycle stays between 1 and
                // MaxCycleNumber, exclusive of the maximum.
                RuleFor(w => w.Cycle).GreaterThanOrEqualTo(w => w.PreviousCycle + 1);
                RuleFor(w => w.Cycle).LessThan(Constants.MaxCycleNumber);
                RuleFor(w => w.NoOfProcessingChambers).GreaterThan(0).When(w => w.IsTunnel);
                RuleFor(w => w.Name).NotEmpty().Length(1, 60);
                RuleFor(w => w.Name).SetValidator(washerNameValidator);
                RuleFor(w => w.AllowCycleReset).NotNull();
                RuleFor(w => w.UnloadToWashArea).NotNull();
                RuleFor(w => w.AllowMultipleCartLoad).NotNull();
                RuleFor(w => w.SelectProgramType).NotNull();
                RuleFor(w => w.CycleImageRequired).NotNull();
                // After a failed external check the reference must be blank, so a reference is
                // only kept once its check has succeeded.
                RuleFor(w => w.ExternalMachineReference).Must((w, s) => string.IsNullOrWhiteSpace(s)).When(w => w.HasExternalValidationFailed).WithMessage("IP Address must be successfully validated");
                RuleFor(w => w.ExternalMachineReference).SetValidator(washerExternalNameValidator).WithMessage("External ID already in use").When(w => !string.IsNullOrWhiteSpace(w.ExternalMachineReference));
                // Together with the next rule, a system and a reference must be given together;
                // either one alone fails.
                RuleFor(w => w.ExternalMachineReference).NotNull().NotEmpty().WithMessage("External Machine Reference required if External System selected").When(w => w.ExternalSystemId.HasValue);
                RuleFor(w => w.ExternalSystemId).NotNull().WithMessage("External System must be selected if External Machine Reference provided").When(w => !string.IsNullOrWhiteSpace(w.ExternalMachineReference));
            });

            // The setting is read inside the When lambda, so its current value is used on every
            // validation run.
            RuleFor(w => w.AllowMatchingItems).NotNull().WithMessage("Item Load Validation is mandatory")
              .When(w => w.SaveProcess == "AddEdit" && w.WasherType == LookupNameEnum.Standard && settingsReader.GetBooleanSetting(SettingEnum.WashAreaPackRatingValidationMandatory));

            RuleFor(w => w.PackRatingValidations).NotNull().NotEmpty().WithMessage("At least one Item Rating must be selected")
               .When(w => w.SaveProcess == "AddEdit" && w.WasherType == LookupNameEnum.Standard && settingsReader.GetBooleanSetting(SettingEnum.WashAreaPackRatingValidationMandatory));

            // This fires only when both lists are empty, so with additional load validation on, at
            // least one rating or site must be chosen.
            RuleFor(w => w.SiteValidations).NotNull().NotEmpty().WithMessage("At least one Rating or Site Location must be selected")
                .When(w => w.SaveProcess == "AddEdit" && w.EnableAdditionalLoadValidation && (w.PackRatingValidations == null || w.PackRatingValidations.Count == 0)
                && (w.SiteValidations == null || w.SiteValidations.Count == 0));
        }


    }
}
