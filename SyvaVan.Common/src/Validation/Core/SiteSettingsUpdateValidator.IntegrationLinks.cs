/*
 * Registers FluentValidation rules on this validator that check the text settings of four external
 * integrations in a SiteSettingsUpdateDTO. Each method adds one rule per setting. A rule picks the
 * entry in Settings whose definition has a given reference code, takes its TextValue and requires
 * it to be non-null and within a length range: 1 to 2083 for connection strings and 1 to 36 for
 * table names. A When condition guards every rule, so it runs only when the setting and that
 * integration's on/off setting are both present and the on/off setting's BooleanValue equals true.
 * The methods share no state beyond the rule list they add to.
 */
using System;
using System.Linq;
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    public sealed partial class SiteSettingsUpdateValidator : AbstractValidator<SiteSettingsUpdateDTO>
    {
        /// <summary>
        /// Adds two rules for TheatreMan, gated on TheatreManEnabled. WithMessage follows Length,
        /// so the custom text replaces only the length failure. A null TextValue fails NotNull with
        /// FluentValidation's default message instead. The When covers both NotNull and Length, so
        /// if the flag is off or the setting is absent, nothing is checked. Example: with the flag
        /// true, a 37-character table name fails with the 1 to 36 message. An empty string also
        /// fails, because NotNull passes but the minimum length is 1.
        /// </summary>
        private void TheatreManConfigurationValidations()
        {
            // Validate ConnectionString length if set and only if Theatreman is Active
            RuleFor(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManConnectionString).TextValue)
                .NotNull()
                .Length(1, 2083)
                .WithMessage("Theatreman connection string must be between 1 and 2083 characters")
                .When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManConnectionString)
                && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled)
                && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled).BooleanValue == true);

            // Validate TableName length if set and only if Theatreman is Active
            RuleFor(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManTableName).TextValue)
                .NotNull()
                .Length(1, 36)
                .WithMessage("Theatreman table name must be between 1 and 36 characters")
                .When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManTableName)
                && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled)
                && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled).BooleanValue == true);
        }

        /// <summary>
        /// Adds three independent rules gated on SapphireTheatreEnabled: connection string, stock
        /// table name and pack table name. Each rule reports its own failure, so one bad value does
        /// not hide the others. For example, an empty stock table name and a null pack table name
        /// give two separate errors.
        /// </summary>
        private void SapphireTheatreValidations()
        {
            // Validate ConnectionString length if set and only if Saphire Theatre is Active
            RuleFor(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreConnectionString).TextValue)
                .NotNull()
                .Length(1, 2083)
                .WithMessage("Saphire Connection String must be between 1 and 2083 characters")
                .When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreConnectionString)
                && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled)
                && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue == true);

            // Validate StockTableName length if set and only if Saphire Theatre is Active
            RuleFor(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreStockTableName).TextValue)
                .NotNull()
                .Length(1, 36)
                .WithMessage("Saphire Stock Table Name must be between 1 and 36 characters")
                .When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreStockTableName)
                && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled)
                && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue == true);

            // Validate PackTableName length if set and only if Saphire Theatre is Active
            RuleFor(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatrePackTableName).TextValue)
                .NotNull()
                .Length(1, 36)
                .WithMessage("Saphire Pack Table Name must be between 1 and 36 characters")
                .When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatrePackTableName)
                && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled)
                && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue == true);
        }

        /// <summary>
        /// Adds two TOMS rules gated on TOMSEnabled. In each condition the &amp;&amp;
        /// short-circuits, so the Exists check on the flag must pass before
        /// FirstOrDefault(...).BooleanValue is read. Without that check, FirstOrDefault would
        /// return null for a missing flag entry and the dereference would fail. Any BooleanValue
        /// other than true counts as off.
        /// </summary>
        private void TomsValidations()
        {
            // Validate ConnectionString length if set and only if Toms is Active
            RuleFor(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSConnectionString).TextValue)
                .NotNull()
                .Length(1, 2083)
                .WithMessage("TOMS Connection String must be between 1 and 2083 characters")
                .When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSConnectionString)
                && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled)
                && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled).BooleanValue == true);

            // Validate TableName length if set and only if Toms is Active
            RuleFor(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSTableName).TextValue)
                .NotNull()
                .Length(1, 36)
                .WithMessage("TOMS Table Name must be between 1 and 36 characters")
                .When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSTableName)
                && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled)
                && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TOMSEnabled).BooleanValue == true);
        }

        /// <summary>
        /// Adds two Steelco rules, gated on SteelcoActive rather than an Enabled code. Example:
        /// with SteelcoActive true, a 2084-character connection string fails the length rule and a
        /// 2083-character one passes. With SteelcoActive false, both values are ignored whatever
        /// they hold.
        /// </summary>
        private void SteelcoValidations()
        {
            // Validate ConnectionString length if set and only if Steelco is Active
            RuleFor(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoConnectionString).TextValue)
                .NotNull()
                .Length(1, 2083)
                .WithMessage("SteelCo Connection String must be between 1 and 2083 characters")
                .When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoConnectionString)
                && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive)
                && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive).BooleanValue == true);

            // Validate TableName length if set and only if Steelco is Active
            RuleFor(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoTableName).TextValue)
                .NotNull()
                .Length(1, 36)
                .WithMessage("SteelCo Table Name must be between 1 and 36 characters")
                .When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoTableName)
                && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive)
                && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SteelcoActive).BooleanValue == true);
        }
    }
}
