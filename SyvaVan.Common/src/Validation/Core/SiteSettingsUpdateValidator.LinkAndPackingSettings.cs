using System.Linq;
using FluentValidation;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.Validation.Core
{
    /// <summary>
    /// Every rule targets the whole DTO, so failures are reported against the object rather than a
    /// single property.
    /// </summary>
    public sealed class SiteSettingsUpdateValidator : AbstractValidator<SiteSettingsUpdateDTO>
    {
        /// <summary>
        /// Each rule looks settings up by SettingDefinition.ReferenceCode. When a code appears more
        /// than once, only the first match is read.
        /// </summary>
        public SiteSettingsUpdateValidator()
        {
            // Rules run independently, so a failure here does not stop the later rules from
            // evaluating.
            this.RuleFor(s => s).NotNull();

            //Sapphire Theatre
            this.RuleFor(s => s)
                .Must(s =>
                {
                    // With the Sapphire Theatre switch present and true, the update must carry the
                    // stock table name. Comparing the nullable BooleanValue with true yields false
                    // for null, so a switch with no value counts as off.
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled) && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue == true)
                    {
                        return s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreStockTableName);
                    }
                    return true;
                });

            this.RuleFor(s => s)
                .Must(s =>
                {
                    // Pack table follows the same rule as the stock table: required while
                    // SapphireTheatreEnabled is present and true.
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled) && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue == true)
                    {
                        return s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatrePackTableName);
                    }
                    return true;
                });
            //TOMS
            this.RuleFor(s => s)
                .Must(s =>
                {
                    // Unlike the rules below, this one tests the switch alone. When TOMSEnabled is
                    // present it must carry a value.
                    if (s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled) != null)
                    {
                        // First is reached only after FirstOrDefault found a match, so it cannot
                        // throw here. A null value fails the rule.
                        return s.Settings.First(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled).BooleanValue != null;
                    }
                    return true;
                });

            this.RuleFor(s => s)
                .Must(s =>
                {
                    // The connection string is required while TOMSEnabled is present and true.
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled) && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled).BooleanValue == true)
                    {
                        return s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSConnectionString);
                    }
                    return true;
                });

            this.RuleFor(s => s)
                .Must(s =>
                {
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled) && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled).BooleanValue == true)
                    {
                        return s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSTableName);
                    }
                    return true;
                });
            //Steelco
            this.RuleFor(s => s)
                .Must(s =>
                {
                    // Same shape as the TOMS switch rule: when SteelcoActive is present it must
                    // carry a value.
                    if (s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive) != null)
                    {
                        return s.Settings.First(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive).BooleanValue != null;
                    }
                    return true;
                });

            this.RuleFor(s => s)
                .Must(s =>
                {
                    // The Steelco connection string is required while SteelcoActive is present and
                    // true.
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive) && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive).BooleanValue == true)
                    {
                        return s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoConnectionString);
                    }
                    return true;
                });

            this.RuleFor(s => s)
                .Must(s =>
                {
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive) && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive).BooleanValue == true)
                    {
                        return s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoTableName);
                    }
                    return true;
                });

            //Vacuum Packing
            this.RuleFor(s => s)
                .Must(s =>
                {
                    // With IAPAllowVacuumPacking and IAPVacuumPackingEnableWetPacking both present
                    // and true, the wet expiry period must be present.
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowVacuumPacking) && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowVacuumPacking).BooleanValue == true
                        && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPVacuumPackingEnableWetPacking) && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPVacuumPackingEnableWetPacking).BooleanValue == true)
                    {
                        return s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPVacuumPackingWetExpiryPeriod);
                    }
                    return true;
                });
            //Typhoon Packing
            this.RuleFor(s => s)
                .Must(s =>
                {
                    // The Typhoon expiry period is required while IAPAllowTyphoonPacking is present
                    // and true. A null value counts as off.
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowTyphoonPacking) && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowTyphoonPacking).BooleanValue == true)
                    {
                        return s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPTyphoonPackingExpiryPeriod);
                    }
                    return true;
                });
        }
    }
}
