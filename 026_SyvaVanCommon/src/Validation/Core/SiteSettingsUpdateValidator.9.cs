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
                    // A missing setting fails this rule rather than passing. The update must carry
                    // the stock table name and the Sapphire Theatre switch, with the switch set to
                    // true.
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreStockTableName))
                    {
                        if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled))
                        {
                            // Comparing the nullable BooleanValue with true yields false for null,
                            // so a switch with no value counts as off. The cast never sees null.
                            return (bool)(s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue == true);
                        }
                    }
                    return false;
                });

            this.RuleFor(s => s)
                .Must(s =>
                {
                    // Pack table follows the same rule as the stock table: present, with
                    // SapphireTheatreEnabled present and true.
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatrePackTableName))
                    {
                        if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled))
                        {
                            return (bool)(s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue == true);
                        }
                    }
                    return false;
                });
            //TOMS
            this.RuleFor(s => s)
                .Must(s =>
                {
                    // Unlike the rules below, this one tests the switch alone. Every update must
                    // contain TOMSEnabled with a value of true, otherwise validation fails.
                    if (s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled) != null)
                    {
                        // First is reached only after FirstOrDefault found a match, so it cannot
                        // throw here. A null value falls through to false.
                        if (s.Settings.First(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled).BooleanValue != null) return (bool)(s.Settings.First(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled).BooleanValue);
                    }
                    return false;
                });

            this.RuleFor(s => s)
                .Must(s =>
                {
                    // The connection string is accepted only together with TOMSEnabled set to
                    // true.
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSConnectionString))
                    {
                        if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled))
                        {
                            return (bool)(s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled).BooleanValue == true);
                        }
                    }
                    return false;
                });

            this.RuleFor(s => s)
                .Must(s =>
                {
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSTableName))
                    {
                        if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled))
                        {
                            return (bool)(s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled).BooleanValue == true);
                        }
                    }
                    return false;
                });
            //Steelco
            this.RuleFor(s => s)
                .Must(s =>
                {
                    // Same shape as the TOMS switch rule: SteelcoActive must be present and true
                    // in every update.
                    if (s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive) != null)
                    {
                        if (s.Settings.First(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive).BooleanValue != null) return (bool)(s.Settings.First(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive).BooleanValue);
                    }
                    return false;
                });

            this.RuleFor(s => s)
                .Must(s =>
                {
                    // The Steelco connection string requires SteelcoActive to be present and true.
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoConnectionString))
                    {
                        if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive))
                        {
                            return (bool)(s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive).BooleanValue == true);
                        }
                    }
                    return false;
                });

            this.RuleFor(s => s)
                .Must(s =>
                {
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoTableName))
                    {
                        if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive))
                        {
                            return (bool)(s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive).BooleanValue == true);
                        }
                    }
                    return false;
                });

            //Vacuum Packing
            this.RuleFor(s => s)
                .Must(s =>
                {
                    // The wet expiry period needs two switches. IAPAllowVacuumPacking and
                    // IAPVacuumPackingEnableWetPacking must both be present and true.
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPVacuumPackingWetExpiryPeriod))
                    {
                        if(s.Settings.Exists(x=> x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowVacuumPacking))
                        {
                            // When the outer allow switch is off or null, evaluation skips the
                            // wet-packing check and ends at the shared false below.
                            if((bool)(s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowVacuumPacking).BooleanValue == true))
                            {
                                if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPVacuumPackingEnableWetPacking))
                                {
                                    return (bool)(s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPVacuumPackingEnableWetPacking).BooleanValue == true);
                                }
                            }
                        }
                    }
                    // Any missing link in the chain (period, allow switch or wet switch) lands
                    // here and fails the rule.
                    return false;
                });
            //Typhoon Packing
            this.RuleFor(s => s)
                .Must(s =>
                {
                    // The Typhoon expiry period requires IAPAllowTyphoonPacking to be present and
                    // true. A null value counts as off.
                    if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPTyphoonPackingExpiryPeriod))
                    {
                        if (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowTyphoonPacking))
                        {
                            return (bool)(s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowTyphoonPacking).BooleanValue == true);
                        }
                    }
                    return false;
                });
        }
    }
}
