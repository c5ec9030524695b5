/*
 * Limits a pack's description to 60 characters, or to 100 when the UseLongPackDescription system
 * setting is on, and reports "{PropertyName} has too many characters" on failure. It is exported
 * under IPackDescriptionLengthValidator with the settings service injected, and IsValid reads the
 * setting on every call.
 */
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;

namespace SyvaVan.Client.Modules.InventoryManagement.CustomValidation
{
    [Export(typeof(IPackDescriptionLengthValidator))]
    public sealed class PackDescriptionLengthValidator : PropertyValidator, IPackDescriptionLengthValidator
    {
        private readonly ISettingsService _settingsService;

        [ImportingConstructor]
        public PackDescriptionLengthValidator(ISettingsService settingsService)
            : base("{PropertyName} has too many characters")
        {
            _settingsService = settingsService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Only PackFullDTO roots are checked; for any other root type the cast yields null and
            // the rule passes.
            var validationContext = context.ParentContext as FluentValidation.ValidationContext<PackFullDTO>;

            if (validationContext != null)
            {
               var instanceToValidate = validationContext.InstanceToValidate;
                // A null or empty description passes here, so whether a description is required is
                // left to other rules.
                if (instanceToValidate != null && !string.IsNullOrEmpty(instanceToValidate.Description))
                {
                    var longPackDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.UseLongPackDescription);
                    var descriptionLength = instanceToValidate.Description.Length;
                    if (longPackDescription)
                    {
                        return descriptionLength > 0 && descriptionLength <= 100;
                    }

                    // Example: a 75-character description passes with the long setting on and
                    // fails with it off.
                    return descriptionLength > 0 && descriptionLength <= 60;
                }

                return true;
            }

            return true;
        }
    }
}
