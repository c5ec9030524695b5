/*
 * Checks that a site-settings update carries an entry for each of a fixed set of setting codes,
 * using FluentValidation. The constructor registers one rule per required code, grouped as wash
 * area, autoclave, storage cabinet and transfer settings. Each rule tests only whether the code
 * appears somewhere in the update's Settings list, never the value stored with it. A caller runs
 * the validator against a SiteSettingsUpdateDTO, and every absent code yields its own localized
 * message from CommonVM, so one result can list many gaps at once.
 */
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
	/// <summary>
	/// Sealed validator with no fields; all of its behaviour lives in the rules its constructor
	/// adds, so checking a new setting code means adding one more line of the same shape.
	/// </summary>
	public sealed class SiteSettingsUpdateValidator : AbstractValidator<SiteSettingsUpdateDTO>
	{
		/// <summary>
		/// Registers 64 independent rules: 25 wash area, 28 autoclave, 1 storage cabinet and 10
		/// transfer. With FluentValidation's default cascade, one failing rule does not stop the
		/// rest, so errors are reported for every missing code in registration order.
		/// </summary>
		public SiteSettingsUpdateValidator()
		{
			// Each rule projects the DTO to a boolean: List.Exists scans Settings and returns true
			// on the first entry whose SettingDefinition.ReferenceCode matches the enum value.
			// Equal(true) then fails only when no entry matches. An empty Settings list fails all
			// 64 rules, and duplicate entries for one code still pass.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowPermanentPriorities)).Equal(true).WithMessage(CommonVM.WashAreaAllowPermanentPrioritiesRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowRemovePriorities)).Equal(true).WithMessage(CommonVM.WashAreaAllowRemovePrioritiesRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowSendMessage)).Equal(true).WithMessage(CommonVM.WashAreaAllowSendMessageRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowTemporaryPriorities)).Equal(true).WithMessage(CommonVM.WashAreaAllowTemporaryPrioritiesRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowUnlockSetsItems)).Equal(true).WithMessage(CommonVM.WashAreaAllowUnlockSetsItemsRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowImageandDocumentAssist)).Equal(true).WithMessage(CommonVM.WashAreaAllowImageandDocumentAssistRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowPackExtraProcess)).Equal(true).WithMessage(CommonVM.WashAreaAllowPackExtraProcessRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowExternalDecon)).Equal(true).WithMessage(CommonVM.WashAreaAllowExternalDeconRequired);
			// Despite the word Mandatory in the code's name, this rule, like the others, checks
			// only that the entry is present, not that its value enables anything.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaPackRatingValidationMandatory)).Equal(true).WithMessage(CommonVM.WashAreaPackRatingValidationMandatoryRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowCreateWO)).Equal(true).WithMessage(CommonVM.WashAreaAllowCreateWORequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowCommentEditing)).Equal(true).WithMessage(CommonVM.WashAreaAllowCommentEditingRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaShowTodayReport)).Equal(true).WithMessage(CommonVM.WashAreaShowTodayReportRequired);
			// Presence is tested by reference code alone, so an entry for this code passes
			// whatever value it holds.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaSkipDirtyReturns)).Equal(true).WithMessage(CommonVM.WashAreaSkipDirtyReturnsRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaShowCartButtons)).Equal(true).WithMessage(CommonVM.WashAreaShowCartButtonsRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaEditCycleNumbers)).Equal(true).WithMessage(CommonVM.WashAreaEditCycleNumbersRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaRecordPatientId)).Equal(true).WithMessage(CommonVM.WashAreaRecordPatientIdRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaConfirmPatientIDs)).Equal(true).WithMessage(CommonVM.WashAreaConfirmPatientIDsRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaPatientIdMandatory)).Equal(true).WithMessage(CommonVM.WashAreaPatientIdMandatoryRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowSetChecking)).Equal(true).WithMessage(CommonVM.WashAreaAllowSetCheckingRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaExtraProcessFailLock)).Equal(true).WithMessage(CommonVM.WashAreaExtraProcessFailLockRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaMultiAddNonConformanceUnload)).Equal(true).WithMessage(CommonVM.WashAreaMultiAddNonConformanceUnloadRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaReturnCheckTrolleyContent)).Equal(true).WithMessage(CommonVM.WashAreaReturnCheckTrolleyContentRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaDisableReturnByTrolley)).Equal(true).WithMessage(CommonVM.WashAreaDisableReturnByTrolleyRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaAllowCycleHistory)).Equal(true).WithMessage(CommonVM.WashAreaAllowCycleHistoryRequired);
			// Last wash-area rule; the autoclave group that follows uses its own enum members,
			// even where the suffix matches a wash-area one, such as ShowPacksInAreaGrid.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WashAreaShowPacksInAreaGrid)).Equal(true).WithMessage(CommonVM.WashAreaShowPacksInAreaGridRequired);

			// Autoclave rules match on separate codes from the wash-area block, so an update
			// holding only WashAreaAllowSendMessage still fails the AutoclaveAllowSendMessage rule
			// below.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowLocateRecords)).Equal(true).WithMessage(CommonVM.AutoclaveAllowLocateRecordsRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowLockSetsItems)).Equal(true).WithMessage(CommonVM.AutoclaveAllowLockSetsItemsRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowMissingItems)).Equal(true).WithMessage(CommonVM.AutoclaveAllowMissingItemsRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowNonConformance)).Equal(true).WithMessage(CommonVM.AutoclaveAllowNonConformanceRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowPermanentPriorities)).Equal(true).WithMessage(CommonVM.AutoclaveAllowPermanentPrioritiesRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowRemovePriorities)).Equal(true).WithMessage(CommonVM.AutoclaveAllowRemovePrioritiesRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowSendMessage)).Equal(true).WithMessage(CommonVM.AutoclaveAllowSendMessageRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowTemporaryPriorities)).Equal(true).WithMessage(CommonVM.AutoclaveAllowTemporaryPrioritiesRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowUnlockSetsItems)).Equal(true).WithMessage(CommonVM.AutoclaveAllowUnlockSetsItemsRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowImageandDocumentAssist)).Equal(true).WithMessage(CommonVM.AutoclaveAllowImageandDocumentAssistRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowPackExtraProcess)).Equal(true).WithMessage(CommonVM.AutoclaveAllowPackExtraProcessRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowExternalDecon)).Equal(true).WithMessage(CommonVM.AutoclaveAllowExternalDeconRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowCommentEditing)).Equal(true).WithMessage(CommonVM.AutoclaveAllowCommentEditingRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveShowTodayReport)).Equal(true).WithMessage(CommonVM.AutoclaveShowTodayReportRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveShowTrolleyButtons)).Equal(true).WithMessage(CommonVM.AutoclaveShowTrolleyButtonsRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveEditCycleNumbers)).Equal(true).WithMessage(CommonVM.AutoclaveEditCycleNumbersRequired);
			// Presence of this code is checked independently of AutoclaveEditCycleNumbers above;
			// no rule here ties one setting to another.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowManualEntryofCycleNumbers)).Equal(true).WithMessage(CommonVM.AutoclaveAllowManualEntryofCycleNumbersRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveEnableVerifyCycle)).Equal(true).WithMessage(CommonVM.AutoclaveEnableVerifyCycleRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveVerifyCycleOnLoad)).Equal(true).WithMessage(CommonVM.AutoclaveVerifyCycleOnLoadRequired);
			// Traced example: if Settings holds a single entry whose code is
			// AutoclaveAutoDespatch, this rule passes and the other 63 fail, giving 63 messages.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAutoDespatch)).Equal(true).WithMessage(CommonVM.AutoclaveAutoDespatchRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveVerifyCycleOnUnload)).Equal(true).WithMessage(CommonVM.AutoclaveVerifyCycleOnUnloadRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveExtraProcessFailLock)).Equal(true).WithMessage(CommonVM.AutoclaveExtraProcessFailLockRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveMultiAddNonConformanceUnload)).Equal(true).WithMessage(CommonVM.AutoclaveMultiAddNonConformanceUnloadRequired);
			// The three Fail-To rules each require their own code; supplying one of them does not
			// satisfy the other two.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveFailToAutoclave)).Equal(true).WithMessage(CommonVM.AutoclaveFailToAutoclaveRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveFailToPackRoom)).Equal(true).WithMessage(CommonVM.AutoclaveFailToPackRoomRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveFailToWashRoom)).Equal(true).WithMessage(CommonVM.AutoclaveFailToWashRoomRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveAllowCycleHistory)).Equal(true).WithMessage(CommonVM.AutoclaveAllowCycleHistoryRequired);
			// Closes the autoclave group with its 28th rule.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AutoclaveShowPacksInAreaGrid)).Equal(true).WithMessage(CommonVM.AutoclaveShowPacksInAreaGridRequired);

			// The only storage cabinet code this validator requires, checked the same way as the
			// others.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.StorageCabinetShowPacksInAreaGrid)).Equal(true).WithMessage(CommonVM.StorageCabinetShowPacksInAreaGridRequired);

			// The transfer group pairs each enum member with a message whose name shares its stem.
			// The names do not always match letter for letter, so the pairing is set by each line,
			// not by naming.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferDeliver)).Equal(true).WithMessage(CommonVM.TransferDeliverRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferAllowLocateRecord)).Equal(true).WithMessage(CommonVM.TransferAllowLocateRecordRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferAllowTemporaryPriority)).Equal(true).WithMessage(CommonVM.TransferAllowTemporaryPriorityRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferAllowPermanentPriority)).Equal(true).WithMessage(CommonVM.TransferAllowPermanentPriorityRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferAllowRemovePriority)).Equal(true).WithMessage(CommonVM.TransferAllowRemovePriorityRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferAllowNonConformance)).Equal(true).WithMessage(CommonVM.TransferAllowNonConformanceRequired);
			// The enum member has a capital A in "And" while the message member has a lowercase
			// "and"; the two are linked only by this line.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferAllowImageAndDocumentAssist)).Equal(true).WithMessage(CommonVM.TransferAllowImageandDocumentAssistRequired);
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferRecordNTP)).Equal(true).WithMessage(CommonVM.TransferRecordNTPRequired);
			// The enum member spells out Decontamination, but the message used is
			// TransferOffsiteDeconRequired.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferOffsiteDecontamination)).Equal(true).WithMessage(CommonVM.TransferOffsiteDeconRequired);
			// Final rule; anything added after it also runs after every earlier rule, so its
			// message comes last in the result.
			RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TransferAutoReturn)).Equal(true).WithMessage(CommonVM.TransferAutoReturnRequired);
		}
	}
}
