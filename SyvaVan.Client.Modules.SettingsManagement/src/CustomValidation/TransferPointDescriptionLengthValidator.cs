/*
 * Limits the length of a transfer point's Location text. The maximum depends on the
 * GS1UseAlerternativeNameBarcode system setting, read through the injected settings service on
 * each validation. When the setting is true the limit is 100 characters, and otherwise 50. Only a
 * TransferPointFullDTO root with a non-empty Location is measured, and everything else passes.
 */
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Validation.Admin.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(ITransferPointDescriptionLengthValidator))]
    public sealed class TransferPointDescriptionLengthValidator : PropertyValidator, ITransferPointDescriptionLengthValidator
    {
        private readonly ISettingsService _settingsService;

        [ImportingConstructor]
        public TransferPointDescriptionLengthValidator(
            ISettingsService settingsService) : base("{PropertyName} has too many characters")
        {
            _settingsService = settingsService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Any other root type leaves this null, and the rule passes.
            var transferPointContext = context.ParentContext as FluentValidation.ValidationContext<TransferPointFullDTO>;
            if (transferPointContext != null)
            {
                var transferPoint = transferPointContext.InstanceToValidate;
                // Null or empty Location passes here, so the lower bound below is only reached
                // with at least one character.
                if (transferPoint != null && !string.IsNullOrEmpty(transferPoint.Location))
                {
                    // The setting is fetched on every call, so a change to it affects the next
                    // validation without rebuilding the validator.
                    var newLimits = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.GS1UseAlerternativeNameBarcode);
                    var length = transferPoint.Location.Length;
                    if (newLimits)
                    {
                        // Example: a 60-character Location passes while the setting is true and
                        // fails when it is false.
                        return length > 0 && length <= 100;
                    }
                    return length > 0 && length <= 50;
                }
            }
            return true;
        }
    }
}
