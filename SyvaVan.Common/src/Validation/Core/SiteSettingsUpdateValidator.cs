using FluentValidation;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    public sealed partial class SiteSettingsUpdateValidator : AbstractValidator<SiteSettingsUpdateDTO>
    {
        #region PRIVATE METHODS

        /// <summary>
        /// Validates that the IAP Print Format For Supplementary Label is set if IAP Process Supplementaries is true.
        /// </summary>
        private bool IAPPrintFormatForSupplementaryLabelValidation(List<SettingDTO> settings)
        {
            // Only the first setting with each reference code is checked, so a duplicate later in
            // the list is ignored.
            var iapPrintFormatSetting = settings.FirstOrDefault(s => s.SettingDefinition.ReferenceCode.Equals(SettingEnum.IAPPrintFormatForSupplementaryLabel));
            var iapProcessSupplementaries = settings.FirstOrDefault(s => s.SettingDefinition.ReferenceCode.Equals(SettingEnum.IAPProcessSupplementaries));

            // If either setting is not part of this update, the rule has nothing to compare and
            // passes.
            if (iapPrintFormatSetting == null || iapProcessSupplementaries == null)
            {
                return true;
            }

            // A null BooleanValue is treated like false here, so no print format is then required.
            if (iapProcessSupplementaries.BooleanValue == true)
            {
                // An empty string fails the same way null does, but whitespace-only text passes.
                return !string.IsNullOrEmpty(iapPrintFormatSetting.TextValue);
            }
            
            return true;
        }
        /// <summary>
        /// Validates that at least one of the despatch options is enabled depending on despatch credit pack is true; prevents user from disabling all options.
        /// </summary>
        private bool DespatchCreditPackValidation(List<SettingDTO> settings)
        {
            var despatchCreditPack = settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode.Equals(SettingEnum.DespatchCreditPack));
            var despatchCreditAndLeaveOffsite = settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode.Equals(SettingEnum.DespatchCreditAndLeaveOffsite));
            var despatchCreditandReturn = settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode.Equals(SettingEnum.DespatchCreditAndReturn));
            var despatchCancelLastDespatch = settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode.Equals(SettingEnum.DespatchCancelLastDespatch));

            // All four settings must be present in the update. If any one is absent the rule
            // passes, even when every option that is present is off.
            if (despatchCreditPack == null || despatchCreditAndLeaveOffsite == null || despatchCreditandReturn == null || despatchCancelLastDespatch == null)
            {
                return true;
            }

            // GetValueOrDefault makes a null flag count as disabled, both for the pack switch and
            // for each option.
            if (despatchCreditPack.BooleanValue.GetValueOrDefault())
            {
                // At least one 'Credit Pack' option must be enabled.
                return despatchCreditAndLeaveOffsite.BooleanValue.GetValueOrDefault() || despatchCreditandReturn.BooleanValue.GetValueOrDefault() || despatchCancelLastDespatch.BooleanValue.GetValueOrDefault();
            }
            return true;
        }

        #endregion
    }
}
