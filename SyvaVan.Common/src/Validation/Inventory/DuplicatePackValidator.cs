/*
 * Checks the options for duplicating a pack under the Basic rule set. It combines a user-code
 * requirement read from settings, a user-code length check, an injected description validator and
 * a copies range bounded by MaxCopies.
 */
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed class DuplicatePackValidator : AbstractValidator<PackDuplicateOptionsDTO>
    {
        public DuplicatePackValidator(ISettingsReader reader, IDuplicatePackDescriptionLengthValidator descriptionLengthValidator)
        {
            RuleSet(ValidationLevel.Basic.ToString(), () =>
                {
                    // The user code is required only for non-templates whose RequiredFieldUserCode
                    // setting reads true.
                    RuleFor(dto => dto.NewUserCode).NotEmpty()
                        .When(p => !p.IsTemplate
                            && reader.GetBooleanSetting(SettingEnum.RequiredFieldUserCode));
                    RuleFor(dto => dto.NewUserCode).Must(IsValidLength).WithMessage("Existing User Code plus suffix will be too long");
                    RuleFor(dto => dto.Description).SetValidator(descriptionLengthValidator);
                    RuleFor(dto => dto.Copies).GreaterThanOrEqualTo(1).LessThanOrEqualTo(dto => dto.MaxCopies);
                }
            );
        }

        private bool IsValidLength(PackDuplicateOptionsDTO dto, string newUserCode)
        {
            // Blank codes pass here, leaving presence to the rule above.
            if(string.IsNullOrWhiteSpace(newUserCode))
                return true;

            const int maxLength = 20;
            // For example, a 15-character code with a 4-character suffix gives 20 and passes,
            // while a 5-character suffix gives 21 and fails.
            if((newUserCode.Length + dto.SuffixLength + 1) > maxLength)
                return false;
            return true;         
        }

   
    }
}
