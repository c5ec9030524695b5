/*
 * Rejects a SiteSettingsUpdateDTO unless its Settings collection holds an entry for each of 64
 * required setting reference codes: 14 in the Despatch group, 43 in the IAP group and 7 in the
 * WashArea group. All the work happens in the constructor, which registers one FluentValidation
 * rule per code. Each rule scans Settings for an element whose SettingDefinition.ReferenceCode
 * equals its code and reports its own message when none does. Only presence is checked, never the
 * value, position or uniqueness of an entry. The rules share no state beyond the DTO handed to the
 * inherited Validate methods, so one instance can be reused across calls.
 */
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    /// <summary>
    /// Sealed, so rules can't be added by subclassing; a new required setting means another RuleFor
    /// block here in the same three-call shape. Deleting a block means updates missing that code
    /// are no longer rejected.
    /// </summary>
    public sealed class SiteSettingsUpdateValidator : AbstractValidator<SiteSettingsUpdateDTO>
    {
        /// <summary>
        /// Rules are registered and run in source order, so errors come back grouped Despatch, then
        /// IAP, then WashArea. No cascade setting is applied, so every rule runs even after earlier
        /// ones fail. Validating a DTO with an empty Settings collection therefore yields 64
        /// separate errors, one per code. None of the rules has a When condition, so each code is
        /// required on its own whatever the other entries contain.
        /// </summary>
        public SiteSettingsUpdateValidator()
        {
            // Exists is true as soon as one element's reference code matches, so Equal(true)
            // passes on the first match. Example: if Settings holds two entries both coded
            // DespatchReceivePack and nothing else, this rule passes, the duplicate goes
            // unreported, and each of the other 63 rules fails. The lambda dereferences Settings
            // and every element's SettingDefinition without checking for null, so both must be
            // non-null for the rule to produce a pass or fail rather than throw.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchReceivePack))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchReceivePack} is required.");

            // The interpolated message is built once, when the constructor runs, and embeds the
            // text form of the code. It replaces the default message for the Equal check. Because
            // every message shares the same wording, the embedded code name is the only part that
            // tells a caller which entry is missing.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchReceivePackMandatory))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchReceivePackMandatory} is required.");

            // This rule and the one for DespatchIssueToDefaultTransferPoint below are separate, so
            // both codes must be present even though their names read as alternatives. Nothing
            // here makes one exclusive of the other.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchIssueToSelectedCostCentre))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchIssueToSelectedCostCentre} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchIssueToDefaultTransferPoint))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchIssueToDefaultTransferPoint} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchIssueToSelectedTransferPoint))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchIssueToSelectedTransferPoint} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchReissueOfSetsWarnSuppressed))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchReissueOfSetsWarnSuppressed} is required.");

            // Only the presence of an entry with this code is required. The location or other
            // value it carries is not looked at, so any value passes once the code is found.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchTransferLocation))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchTransferLocation} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchWarnIfNotDefaultLocation))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchWarnIfNotDefaultLocation} is required.");

            // The four print-copy rules from here on check only that each entry exists. Whatever
            // number an entry holds, including zero, passes this validator, because the predicate
            // compares reference codes and nothing else.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchPrintNoOfDeliveryNoteCopies))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchPrintNoOfDeliveryNoteCopies} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchPrintNoOfInvoiceCopies))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchPrintNoOfInvoiceCopies} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchPrintNoOfSatelliteDeliveryCopies))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchPrintNoOfSatelliteDeliveryCopies} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchPrintNoOfTrolleyNoteCopies))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchPrintNoOfTrolleyNoteCopies} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchPrintNoOfStatementCopies))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchPrintNoOfStatementCopies} is required.");

            // This is the last of the 14 Despatch rules. Unlike the IAP pack-timer entries further
            // down, these rules are not tied to any switch setting, so each is required outright.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchAllowDeconCert))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.DespatchAllowDeconCert} is required.");

            // The IAP group starts here and follows the same pattern. Each of its 43 rules adds an
            // error of its own, so a DTO missing the whole group fails with 43 IAP messages, in
            // declaration order.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowSendMessage))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPAllowSendMessage} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPTouchScreenChecklist))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPTouchScreenChecklist} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPTouchScreenChecklistMultiImage))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPTouchScreenChecklistMultiImage} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPChecklistShowHeader))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPChecklistShowHeader} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPChecklistEnableByWorkstation))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPChecklistEnableByWorkstation} is required.");

            // The maximum-labels entry is required like the others, but no bound is placed on its
            // value here. A request carrying this code with any value gets past this rule.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPMaximumLabels))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPMaximumLabels} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowSessionUser))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPAllowSessionUser} is required.");

            // The reference code is used exactly as written in the enum member. Renaming either
            // the member or the message text changes what callers see in the error, because the
            // message interpolates this same member.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPDisableBatchingOfNvalneNixables))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPDisableBatchingOfNvalneNixables} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowBackgroundPrinting))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPAllowBackgroundPrinting} is required.");

            // This rule begins the reprint entries, which continue through
            // IAPReprintPictureScreen. Each label or screen variant has its own rule, so dropping
            // one from a request produces one error that names just that variant.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPReprintChecklist))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPReprintChecklist} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPReprintTrayFlyerSheet))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPReprintTrayFlyerSheet} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPReprintMainLabel))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPReprintMainLabel} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPReprintSecondaryLabel))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPReprintSecondaryLabel} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPReprintHeavyLabel))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPReprintHeavyLabel} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPReprintFreeFormatLabel))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPReprintFreeFormatLabel} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPReprintMissingLabel))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPReprintMissingLabel} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPReprintItemActionLabel))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPReprintItemActionLabel} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPReprintPriorityLabel))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPReprintPriorityLabel} is required.");

            // This entry is checked independently of IAPReprintChecklist above. The DTO must carry
            // both, even when the checklist reprint entry is present with any value.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPReprintChecklistDisableForSingleItems))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPReprintChecklistDisableForSingleItems} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPReprintClassicScreen))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPReprintClassicScreen} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPReprintPictureScreen))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPReprintPictureScreen} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowRejectToWash))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPAllowRejectToWash} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowPackExtraProcess))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPAllowPackExtraProcess} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowExternalDecon))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPAllowExternalDecon} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPRecordPrinting))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPRecordPrinting} is required.");

            // The pack-timer switch is required here, and each pack-timer sub-setting from
            // IAPPackTimerAutomatic through IAPPackTimerImplantSet has its own unconditional rule.
            // A request must therefore include all ten sub-setting entries even if this switch's
            // value would turn timing off, because no rule reads any setting's value.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowPackTimer))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPAllowPackTimer} is required.");

            // Automatic and manual timer entries are both required, and nothing checks that only
            // one of them is enabled. Consistency between these two values is not enforced by this
            // validator.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPPackTimerAutomatic))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPPackTimerAutomatic} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPPackTimerManual))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPPackTimerManual} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPPackTimerTraySet))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPPackTimerTraySet} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPPackTimerSoftPack))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPPackTimerSoftPack} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPPackTimerInstrumentPack))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPPackTimerInstrumentPack} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPPackTimerWardPack))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPPackTimerWardPack} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPPackTimerSingle))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPPackTimerSingle} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPPackTimerScope))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPPackTimerScope} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPPackTimerLimitedUseItem))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPPackTimerLimitedUseItem} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPPackTimerImplantSet))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPPackTimerImplantSet} is required.");

            // The vacuum-packing switch and its three dependants, wet packing, scan-opens and
            // record-machine, are each required outright. The same holds for the two Typhoon
            // entries that follow, since no rule is conditioned on another entry.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowVacuumPacking))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPAllowVacuumPacking} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPVacuumPackingEnableWetPacking))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPVacuumPackingEnableWetPacking} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPScanOpensVacuumPacking))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPScanOpensVacuumPacking} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPVacuumPackingRecordMachine))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPVacuumPackingRecordMachine} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPAllowTyphoonPacking))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPAllowTyphoonPacking} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPTyphoonPackingRecordMachine))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPTyphoonPackingRecordMachine} is required.");

            // This is the last IAP rule. Any new IAP code should be added before the WashArea
            // block to keep the error order grouped by prefix.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IAPShowPacksInAreaGrid))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.IAPShowPacksInAreaGrid} is required.");

            // The WashArea group begins here with 7 rules in the same shape. A request holding all
            // Despatch and IAP entries but none of these fails with exactly seven errors.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowArrivalsFunction))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.WashAreaAllowArrivalsFunction} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowReturnsFunction))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.WashAreaAllowReturnsFunction} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowWardProcedure))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.WashAreaAllowWardProcedure} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowLocateRecords))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.WashAreaAllowLocateRecords} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowLockSetsItems))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.WashAreaAllowLockSetsItems} is required.");

            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowMissingItems))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.WashAreaAllowMissingItems} is required.");

            // This is the final rule in the constructor. A new required code added after it will
            // be evaluated last, and its error will appear at the end of the result's error list.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowNonConformance))
                .Equal(true)
                .WithMessage($"Settings object {SettingEnum.WashAreaAllowNonConformance} is required.");
        }
    }
}
