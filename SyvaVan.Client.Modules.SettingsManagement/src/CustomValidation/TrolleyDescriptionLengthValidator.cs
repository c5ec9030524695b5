/*
 * Caps the length of a trolley's Description. The cap is switched by the
 * GS1UseAlerternativeNameBarcode system setting, fetched from the injected settings service each
 * time the rule runs. With the setting true the limit is 100 characters, and otherwise 20. Only a
 * TrolleyFullDTO root with a non-empty Description is measured, and other cases pass.
 */
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.Validation.Despatch.CustomValidation;

namespace SyvaVan.Client.Modules.SettingsManagement.CustomValidation
{
    [Export(typeof(ITrolleyDescriptionLengthValidator))]
    public sealed class TrolleyDescriptionLengthValidator : PropertyValidator, ITrolleyDescriptionLengthValidator
    {
        private readonly ISettingsService _settingsService;

        [ImportingConstructor]
        public TrolleyDescriptionLengthValidator(
            ISettingsService settingsService) : base("{PropertyName} has too many characters")
        {
            _settingsService = settingsService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Null for any other validated type, which leads to the pass at the end.
            var trolleyContext = context.ParentContext as FluentValidation.ValidationContext<TrolleyFullDTO>;
            if (trolleyContext != null)
            {
                var trolley = trolleyContext.InstanceToValidate;
                // Empty or null descriptions pass, so the checks below always see at least one
                // character.
                if (trolley != null && !string.IsNullOrEmpty(trolley.Description))
                {
                    var newLimits = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.GS1UseAlerternativeNameBarcode);
                    var length = trolley.Description.Length;
                    if (newLimits)
                    {
                        return length > 0 && length <= 100;
                    }
                    // Example: a 25-character description passes only while the setting is true.
                    // With it false, anything over 20 characters fails.
                    return length > 0 && length <= 20;
                }
            }
            return true;
        }
    }
}
