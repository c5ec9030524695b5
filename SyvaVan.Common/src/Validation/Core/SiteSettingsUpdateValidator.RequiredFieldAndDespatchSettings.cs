/*
 * Checks that a site settings update carries an entry for each of a fixed set of setting reference
 * codes before it is accepted. The constructor registers one FluentValidation rule per code. Each
 * rule scans the update's Settings with Exists, matching on SettingDefinition.ReferenceCode, and
 * requires the result to equal true. A failing rule reports the code's own name as its message, so
 * a caller can tell exactly which settings are absent. Only presence is tested: the values carried
 * by the entries are never read here.
 */
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    /// <summary>
    /// Sealed validator whose whole rule set is built once in the constructor. Every call to
    /// Validate on an instance runs that same list of presence checks against the
    /// SiteSettingsUpdateDTO it is given.
    /// </summary>
    public sealed class SiteSettingsUpdateValidator : AbstractValidator<SiteSettingsUpdateDTO>
    {
        /// <summary>
        /// Each RuleFor call below adds an independent rule. FluentValidation keeps evaluating the
        /// remaining rules after one fails and gathers every failure into one result, so a single
        /// validation lists all missing codes at once. Adding a new required setting means adding
        /// one more line in this same shape. The message string should stay equal to the enum
        /// member's name so callers can map failures back to codes.
        /// </summary>
        public SiteSettingsUpdateValidator()
        {
            // The rule's value is a bool computed from the whole Settings collection, not a
            // property of the DTO. Exists returns true as soon as one entry has a matching
            // ReferenceCode, and Equal(true) turns a false result into a failure. For example, if
            // Settings holds entries only for ChecklistSignature21Title and DespatchCreditPack,
            // this rule passes, the DespatchCreditPack rule further down passes, and every other
            // rule fails with its own name. If Settings is empty, every rule fails.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistSignature21Title)).Equal(true).WithMessage("ChecklistSignature21Title");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistSignature22Title)).Equal(true).WithMessage("ChecklistSignature22Title");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistSignature23Title)).Equal(true).WithMessage("ChecklistSignature23Title");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistSignature31Title)).Equal(true).WithMessage("ChecklistSignature31Title");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistSignature32Title)).Equal(true).WithMessage("ChecklistSignature32Title");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistSignature33Title)).Equal(true).WithMessage("ChecklistSignature33Title");
            // Together with the lines above, these rules require all nine ChecklistSignature title
            // codes. Each code has its own rule and message, so one missing title does not stop
            // the others from being reported.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistSignature41Title)).Equal(true).WithMessage("ChecklistSignature41Title");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistSignature42Title)).Equal(true).WithMessage("ChecklistSignature42Title");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistSignature43Title)).Equal(true).WithMessage("ChecklistSignature43Title");
            // Extra entries whose codes are not listed anywhere in this constructor are ignored.
            // No rule here rejects an unknown or surplus setting, and two entries with the same
            // code still satisfy the one rule for that code.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TodayReportOver24HourPeriod)).Equal(true).WithMessage("TodayReportOver24HourPeriod");
            // Starts the Decon group of codes, which continues through the certificate display
            // flags. As with every rule here, the entry only has to exist: an entry with any
            // value, including an empty or default one, passes.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DeconFormName)).Equal(true).WithMessage("DeconFormName");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DeconRevision)).Equal(true).WithMessage("DeconRevision");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DeconConformComment)).Equal(true).WithMessage("DeconConformComment");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintDeconCertDetailsOffsite)).Equal(true).WithMessage("PrintDeconCertDetailsOffsite");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DeconCertShowOperatorName)).Equal(true).WithMessage("DeconCertShowOperatorName");
            // These three codes are checked again here with the same predicate and message as
            // earlier. Because the predicate is identical, both rules for a code pass or fail
            // together, and a missing Decon setting produces its message twice in the result.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DeconFormName)).Equal(true).WithMessage("DeconFormName");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DeconRevision)).Equal(true).WithMessage("DeconRevision");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DeconConformComment)).Equal(true).WithMessage("DeconConformComment");
            // The Locate options are held to the same presence-only rule as the other groups.
            // Nothing here checks whether the flags are switched on or off.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.LocateIncludeProductCode)).Equal(true).WithMessage("LocateIncludeProductCode");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.LocateIncludeSerialNumber)).Equal(true).WithMessage("LocateIncludeSerialNumber");
            // Starts the RequiredField group. The ReferenceCode of every entry is compared with
            // ==, so matching depends on the exact enum member and not on any text label of the
            // setting definition.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldCategory)).Equal(true).WithMessage("RequiredFieldCategory");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldCheckList)).Equal(true).WithMessage("RequiredFieldCheckList");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldItemSize)).Equal(true).WithMessage("RequiredFieldItemSize");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldMainLabels)).Equal(true).WithMessage("RequiredFieldMainLabels");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldPackCost)).Equal(true).WithMessage("RequiredFieldPackCost");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldPackSMV)).Equal(true).WithMessage("RequiredFieldPackSMV");
            // RequiredFieldCategory is checked a second time with the same predicate and message,
            // so if it is absent, two identical failures appear in the result.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldCategory)).Equal(true).WithMessage("RequiredFieldCategory");

            // The RequiredField checks continue through WashMethod. Exists stops at the first
            // matching entry, so the cost of each rule grows with the position of the match in
            // Settings, or with the full length of Settings when the code is missing.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldPrintCEMark)).Equal(true).WithMessage("RequiredFieldPrintCEMark");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldQualityControlNo)).Equal(true).WithMessage("RequiredFieldQualityControlNo");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldRating)).Equal(true).WithMessage("RequiredFieldRating");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldRecordPatientID)).Equal(true).WithMessage("RequiredFieldRecordPatientID");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldSecondaryLabels)).Equal(true).WithMessage("RequiredFieldSecondaryLabels");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldSkillLevel)).Equal(true).WithMessage("RequiredFieldSkillLevel");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldSkipPacking)).Equal(true).WithMessage("RequiredFieldSkipPacking");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldSpeciality)).Equal(true).WithMessage("RequiredFieldSpeciality");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldSterileMethod)).Equal(true).WithMessage("RequiredFieldSterileMethod");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldTemperature)).Equal(true).WithMessage("RequiredFieldTemperature");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldUserCode)).Equal(true).WithMessage("RequiredFieldUserCode");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RequiredFieldWashMethod)).Equal(true).WithMessage("RequiredFieldWashMethod");
            // Starts the Despatch group, which runs through the end of the constructor.
            // FluentValidation reports failures in the order in which the rules were registered,
            // so these messages follow any failures from the groups above.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchAllowImageAndDocumentAssist)).Equal(true).WithMessage("DespatchAllowImageAndDocumentAssist");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchAllowLocateRecord)).Equal(true).WithMessage("DespatchAllowLocateRecord");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchAllowLockPack)).Equal(true).WithMessage("DespatchAllowLockPack");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchAllowMissingItem)).Equal(true).WithMessage("DespatchAllowMissingItem");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchAllowNonConformance)).Equal(true).WithMessage("DespatchAllowNonConformance");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchAllowPermanentPriority)).Equal(true).WithMessage("DespatchAllowPermanentPriority");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchReissueOfSetsAllowed)).Equal(true).WithMessage("DespatchReissueOfSetsAllowed");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchAllowRemovePriority)).Equal(true).WithMessage("DespatchAllowRemovePriority");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchAllowSendMessage)).Equal(true).WithMessage("DespatchAllowSendMessage");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchAllowTemporaryPriority)).Equal(true).WithMessage("DespatchAllowTemporaryPriority");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchAllowUnlockPack)).Equal(true).WithMessage("DespatchAllowUnlockPack");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchWarnOfFailedScanMessage)).Equal(true).WithMessage("DespatchWarnOfFailedScanMessage");
            // The credit and cancel options are independent codes with separate rules. No rule
            // here ties one of them to another, for example by requiring CreditAndReturn only when
            // CreditPack is present.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchCreditAndLeaveOffsite)).Equal(true).WithMessage("DespatchCreditAndLeaveOffsite");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchCreditAndReturn)).Equal(true).WithMessage("DespatchCreditAndReturn");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchCancelLastDespatch)).Equal(true).WithMessage("DespatchCancelLastDespatch");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchCreditPack)).Equal(true).WithMessage("DespatchCreditPack");
            // The trolley codes are checked for presence only. Whatever weight or location values
            // their entries hold are not parsed or range-checked by this validator.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchTrolleyHeavyWeight)).Equal(true).WithMessage("DespatchTrolleyHeavyWeight");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchTrolleyToMultipleLocations)).Equal(true).WithMessage("DespatchTrolleyToMultipleLocations");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchAllowPackExtraProcess)).Equal(true).WithMessage("DespatchAllowPackExtraProcess");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchValidateScanFailure)).Equal(true).WithMessage("DespatchValidateScanFailure");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchEnableStoreLocation)).Equal(true).WithMessage("DespatchEnableStoreLocation");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchPrintDisplayOptionsOnIssue)).Equal(true).WithMessage("DespatchPrintDisplayOptionsOnIssue");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchPrintNewPagePerTransferPoint)).Equal(true).WithMessage("DespatchPrintNewPagePerTransferPoint");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchReferencePerTransferPoint)).Equal(true).WithMessage("DespatchReferencePerTransferPoint");
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchRecordTransferRequest)).Equal(true).WithMessage("DespatchRecordTransferRequest");
            // This is the last required code. Any new Despatch setting that an update must include
            // needs its own rule added to this list, or updates that leave it out will still pass.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DespatchNoAutoclaveRaiseWarning)).Equal(true).WithMessage("DespatchNoAutoclaveRaiseWarning");
        }
    }
}
