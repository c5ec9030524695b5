/*
 * Checks the washer details for a pack under the Basic rule set. The washer checks apply only
 * while the IAPWasherInformationUnavailable boolean setting is on.
 */
namespace SyvaVan.Common.Validation.IAP
{
    using FluentValidation;

    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects.IAP;

    public sealed class IAPPackWasherInfoValidator : AbstractValidator<IAPPackWasherInfoDTO>
    {
        public IAPPackWasherInfoValidator(ISettingsReader settingReader)
        {
            this.RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // The setting is read on every validation inside the When condition, not once at
                // construction. With it on and the info not marked unavailable, a washer must be
                // selected.
                this.RuleFor(e => e.SelectedWasher).NotEmpty().When(
                    e => settingReader.GetBooleanSetting(SettingEnum.IAPWasherInformationUnavailable) && !e.WasherInfoUnavailable);

                this.RuleFor(e => e.SelectedWasherCycle).NotEmpty().Length(1, 60).When(
                    e => settingReader.GetBooleanSetting(SettingEnum.IAPWasherInformationUnavailable) && !e.WasherInfoUnavailable);

                // When the setting is on and no washer is selected, NotEmpty rejects false, so the
                // unavailable flag must be true.
                this.RuleFor(e => e.WasherInfoUnavailable).NotEmpty().When(
                    e => settingReader.GetBooleanSetting(SettingEnum.IAPWasherInformationUnavailable) && e.SelectedWasher == null);

                // A scanned code is required whatever the setting says.
                this.RuleFor(e => e.ScannedCode).NotEmpty();
            });
        }
    }
}
