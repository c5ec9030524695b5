/*
 * Checks, for a pack-duplication options object, that the existing description plus a suffix and a
 * one-character dash still fits the description limit. The class is exported under
 * IDuplicatePackDescriptionLengthValidator so validators can import it by interface, and the
 * importing constructor receives the settings service that IsValid consults on each call to choose
 * between a 60- and a 100-character limit.
 */
using System.ComponentModel.Composition;
using FluentValidation.Validators;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;

namespace SyvaVan.Client.Modules.InventoryManagement.CustomValidation
{
    [Export(typeof(IDuplicatePackDescriptionLengthValidator))]
    public sealed class DuplicatePackDescriptionLengthValidator : PropertyValidator, IDuplicatePackDescriptionLengthValidator
    {
        /// <summary>
        /// Source of the UseLongPackDescription system setting, which is read on every validation
        /// rather than stored at construction.
        /// </summary>
        private readonly ISettingsService _settingsService;

        [ImportingConstructor]
        public DuplicatePackDescriptionLengthValidator(ISettingsService settingsService)
            : base("Existing Description plus suffix will be too long")
        {
            _settingsService = settingsService;
        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            var validationContext = context.ParentContext as FluentValidation.ValidationContext<PackDuplicateOptionsDTO>;

            // Any other root type, a null instance or an empty description passes, so the rule
            // fails only on a measured overflow.
            if (validationContext != null)
            {
                var instanceToValidate = validationContext.InstanceToValidate;
                if (instanceToValidate != null && !string.IsNullOrEmpty(instanceToValidate.Description))
                {
                    // When neither suffix option is set the description is not lengthened, so
                    // there is nothing to check.
                    if (instanceToValidate.IncludeSuffix || instanceToValidate.AddSuffixToSource)
                    {
                        
                        var longPackDescription = _settingsService.GetSystemSetting<bool>(SystemSettingEnum.UseLongPackDescription);
                        var descriptionLength = instanceToValidate.Description.Length;
                        // Example: a 56-character description with SuffixLength 3 totals 56 + 3 +
                        // 1 = 60 and passes; one more character gives 61 and fails unless the long
                        // setting raises the limit to 100.
                        var maxLength = 60;
                        if (longPackDescription)
                        {
                            maxLength = 100;
                        }
                        descriptionLength = descriptionLength + instanceToValidate.SuffixLength;
                        descriptionLength = descriptionLength + 1; //adds a character for the dash
                        if (descriptionLength > maxLength)
                            return false;
                    }

                    return true;
                }
            }

            return true;
        }
    }
}
