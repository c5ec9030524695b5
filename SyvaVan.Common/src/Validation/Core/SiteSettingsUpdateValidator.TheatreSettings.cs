/*
 * Validates a site-settings update by registering FluentValidation rules in the constructor, each
 * of which scans the DTO's Settings list for entries whose SettingDefinition.ReferenceCode matches
 * a SettingEnum value. Most rules only run when their own setting is present and report EM024. The
 * rest are dependency rules: when an enabling setting (IprActive, TheatreManEnabled or
 * SapphireTheatreEnabled) is present with BooleanValue true, they require a companion entry such
 * as a location, auth token, connection string or table name, and report a specific message under
 * an overridden property name. The rules share no state beyond the DTO being validated, and every
 * lambda rescans the list, so cost grows with the number of settings times the number of rules.
 */
using System.Linq;
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Utilities.Resources;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.DomainObjects.Core;
using SyvaVan.Common.Utilities.Domain;

namespace SyvaVan.Common.Validation.Core
{
    /// <summary>
    /// Set of validation rules applied to SiteSettingsUpdateDTO transfer object
    /// </summary>
    public sealed class SiteSettingsUpdateValidator : AbstractValidator<SiteSettingsUpdateDTO>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SiteSettingsUpdateValidator()
        {
            // Each rule from here down to IprActive has one shape: the property is List Exists
            // over Settings for one ReferenceCode, and the When guard repeats that same Exists
            // call, so an update that leaves the setting out skips the rule instead of reporting
            // it. Settings and every entry's SettingDefinition are dereferenced with no null
            // checks, so both must be non-null before Validate is called. Each rule scans the list
            // twice, once for the guard and once for the value.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferRecordTransferRequest)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferRecordTransferRequest)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferReceivePackValidationLevel)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferReceivePackValidationLevel)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferReturnPackValidationLevel)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferReturnPackValidationLevel)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferAllowInventoryView)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferAllowInventoryView)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferModuleTransferPointDisplayLevel)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferModuleTransferPointDisplayLevel)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferAllowDeconCert)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferAllowDeconCert)).WithMessage(ValidationMessages.EM024);
            // The Theatre-prefixed presence rules start here and differ from the Transfer rules
            // above only in the SettingEnum code they match. Adding another setting means copying
            // one line and changing the code in both the property and the When guard. The two must
            // stay identical, or the guard and the checked value would refer to different
            // settings.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowLocateRecords)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowLocateRecords)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowNonConformance)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowNonConformance)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowImageDocumentAssist)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowImageDocumentAssist)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreConfirmPatientID)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreConfirmPatientID)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreNameInputKeyboard)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreNameInputKeyboard)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreNameInputSSDBarcode)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreNameInputSSDBarcode)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreNameInputTheatreBarcode)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreNameInputTheatreBarcode)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreProvidePrintedSheetOnSignOff)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreProvidePrintedSheetOnSignOff)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordInputNormalMode)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordInputNormalMode)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordInputQuickMode)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordInputQuickMode)).WithMessage(ValidationMessages.EM024);
            // The restriction flag and the two maximum-count settings on the next two lines each
            // get an independent presence rule. No rule in this validator compares the two counts
            // with each other or ties them to the restriction flag.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRestrictNoofUnsignedRecords)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRestrictNoofUnsignedRecords)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreMaxUnsignedRecordsUntilWarningMessage)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreMaxUnsignedRecordsUntilWarningMessage)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreMaxUnsignedRecordsAllowed)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreMaxUnsignedRecordsAllowed)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreIgnoreExpiryDate)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreIgnoreExpiryDate)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowSessionUser)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowSessionUser)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatrePatientPrompt)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatrePatientPrompt)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreNonConformAlertWashArea)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreNonConformAlertWashArea)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreNonConformAlertIAP)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreNonConformAlertIAP)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowStockDetailPrompt)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowStockDetailPrompt)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowTemporaryPriority)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowTemporaryPriority)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowPermanentPriority)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowPermanentPriority)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowRemovePriority)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowRemovePriority)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowInventoryView)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowInventoryView)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowStockGridView)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowStockGridView)).WithMessage(ValidationMessages.EM024);
            // The auto-expire flag, its period and the three "with" settings below are likewise
            // checked one by one for presence only. This validator never inspects the period's
            // stored value or its range.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordAllowAutoExpire)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordAllowAutoExpire)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordAutoExpirePeriod)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordAutoExpirePeriod)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordAutoExpireWithPacks)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordAutoExpireWithPacks)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordAutoExpireWithPatient)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordAutoExpireWithPatient)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordAutoExpireWithTheatre)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreRecordAutoExpireWithTheatre)).WithMessage(ValidationMessages.EM024);
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowDeconCert)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreAllowDeconCert)).WithMessage(ValidationMessages.EM024);
            // Presence rule for ExternalCycleNumberUpdateByPermission, with the same shape as the
            // Theatre rules and the same EM024 message.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ExternalCycleNumberUpdateByPermission)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ExternalCycleNumberUpdateByPermission)).WithMessage(ValidationMessages.EM024);
            // Presence rule for IprActive. The IprActive entry is also the setting whose
            // BooleanValue the two inventory-provider rules below read.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprActive)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprActive)).WithMessage(ValidationMessages.EM024);

            // Runs only when IprActive is present and the first IprActive
            // entry has BooleanValue true. A null BooleanValue counts as not true, so the rule is
            // skipped. The && order matters: Exists must be checked before
            // FirstOrDefault(...).BooleanValue, or an absent IprActive would dereference null.
            // OverridePropertyName attaches the message to the location field rather than to the
            // lambda expression.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprLocation) == false || (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprLocation) == true && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprActive) == false)).Equal(false).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprActive) == true && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprActive).BooleanValue == true).WithMessage(ValidationMessages.CVInventoryProvider001).OverridePropertyName(ValidationMessages.CCProvidersSettingLocation);
            // Under the When guard IprActive exists, so the second half of the OR is false and the
            // property reduces to "IprAuthToken is absent", which must equal false. Example:
            // IprActive has BooleanValue true and there is no IprAuthToken entry, so the property
            // is true, Equal(false) fails and CVInventoryProvider002 is reported under the token
            // field. With the token entry present the property is false and the rule passes. Only
            // the entry's presence is checked, not the value it holds.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprAuthToken) == false || (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprAuthToken) == true && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprActive) == false)).Equal(false).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprActive) == true && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprActive).BooleanValue == true).WithMessage(ValidationMessages.CVInventoryProvider002).OverridePropertyName(ValidationMessages.CCProvidersSettingToken);

            // EnableWashAreaScopeCheck gets the same presence-gated rule and EM024 message as the
            // settings listed above the inventory-provider rules.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.EnableWashAreaScopeCheck)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.EnableWashAreaScopeCheck)).WithMessage(ValidationMessages.EM024);

            // Another presence-gated rule keyed on IprActive with message EM024. It sits after the
            // provider rules, so any failure it produces is listed after theirs.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprActive)).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IprActive)).WithMessage(ValidationMessages.EM024);

            //MAN settings
            RuleFor(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled) == null || s.Settings.First(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled).BooleanValue == null
                || (s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled).BooleanValue != null && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled).BooleanValue == true)).Equal(true)
                .When(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled) != null && s.Settings.First(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled).BooleanValue != null && s.Settings.First(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled).BooleanValue.Value).WithMessage(ValidationMessages.EM024);
            // Runs only when TheatreManEnabled is present and
            // TheatreManEnabled is true. The when-guard checks Exists on TheatreManEnabled before
            // reading its BooleanValue, so an absent enabled setting skips the rule instead of
            // throwing.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManConnectionString) == false || (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManConnectionString) == true && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled) == false)).Equal(false).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled) == true && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled).BooleanValue == true).WithMessage(ValidationMessages.CVTheatre001).OverridePropertyName(ValidationMessages.CCTheatreConnectionString);
            // Same reduction as the connection-string rule above it: while TheatreManEnabled is
            // present and true, the property is just "TheatreManTableName is absent". It must be
            // false, otherwise CVTheatre003 is reported under the table-name field. If
            // TheatreManEnabled appears more than once, FirstOrDefault means only the first
            // matching entry's BooleanValue decides whether the rule runs.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManTableName) == false || (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManTableName) == true && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled) == false)).Equal(false).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled) == true && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.TheatreManEnabled).BooleanValue == true).WithMessage(ValidationMessages.CVTheatre003).OverridePropertyName(ValidationMessages.CCTheatreTableName);

            // The order of the short-circuit operands keeps this rule from throwing.
            // FirstOrDefault != null is tested before First, which throws when nothing matches,
            // and BooleanValue != null is tested before BooleanValue.Value, which throws on an
            // empty nullable. The property lambda follows the same order: the null test on
            // FirstOrDefault and then on BooleanValue come before any First call. The rule runs
            // only when the first SapphireTheatreEnabled entry holds a non-null true value.
            RuleFor(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled) == null || s.Settings.First(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue == null
                || (s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue != null && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue == true)).Equal(true)
                .When(s => s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled) != null && s.Settings.First(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue != null && s.Settings.First(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue.Value).WithMessage(ValidationMessages.EM024);
            // While SapphireTheatreEnabled is present with BooleanValue true, the
            // SapphireTheatreConnectionString entry must also be present. Example: enabled true
            // with no connection-string entry makes the property true, so Equal(false) fails with
            // CVTheatre001. This rule uses the same message and overridden property name as the
            // MAN connection-string rule, so a failure from either one appears under the same
            // field.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreConnectionString) == false || (s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreConnectionString) == true && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled) == false)).Equal(false).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled) == true && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.SapphireTheatreEnabled).BooleanValue == true).WithMessage(ValidationMessages.CVTheatre001).OverridePropertyName(ValidationMessages.CCTheatreConnectionString);
        }
    }
}
