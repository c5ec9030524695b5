/*
 * Rejects a site-settings update whenever its Settings collection carries any code from a fixed
 * list of retired setting codes. The constructor registers one FluentValidation rule per code.
 * Each rule reduces the update to a bool that answers whether any entry's
 * SettingDefinition.ReferenceCode equals that code, and then requires that bool to be empty. For a
 * bool, empty means false. The rules run independently, so each retired code found adds its own
 * localized message from ValidationMessageResources. The rule list is the only state, and it is
 * built once in the constructor.
 */
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Properties;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
	/// <summary>
	/// The validator only checks whether retired codes are present. No rule here reads a setting's
	/// value, so an update made up only of codes outside this list passes, whatever values those
	/// entries carry.
	/// </summary>
	public sealed class SiteSettingsUpdateValidator : AbstractValidator<SiteSettingsUpdateDTO>
	{
		/// <summary>
		/// Every rule is registered here, so all of them are in place before the first Validate
		/// call. Failures are reported in registration order. To retire another code, add a RuleFor
		/// block of the same shape with its matching resource message.
		/// </summary>
		public SiteSettingsUpdateValidator()
		{
		    #region Pack Management
		    // Exists returns true as soon as one entry matches, so one or several
		    // PackDefaultTemperature entries still give a single failure, not one per duplicate.
		    // Empty() on a bool passes only for default(bool), which is false. With Settings =
		    // [VATRate], this rule sees false and passes. With Settings =
		    // [PackDefaultTemperature], it sees true and fails with the PackDefaultTemperature
		    // message. Settings must be non-null, and each entry needs a SettingDefinition, for
		    // the projection to evaluate. An empty Settings makes every rule see false, so the
		    // update passes.
		    RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PackDefaultTemperature))
		        .Empty()
		        .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_PackDefaultTemperature);

            // The two RepairNonConformance codes are separate rules. An update carrying both
            // ToRepair and FromRepair therefore reports two messages, one for each code.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RepairNonConformanceToRepair))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_RepairNonConformanceToRepair);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RepairNonConformanceFromRepair))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_RepairNonConformanceFromRepair);

            // The Service codes are matched the same way as the Repair pair, by exact enum
            // equality on ReferenceCode. A retired code is caught wherever it sits in Settings.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ServiceNonConformanceToRepair))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ServiceNonConformanceToRepair);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ServiceNonConformanceFromRepair))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ServiceNonConformanceFromRepair);

            // CENumber, RegistrationBody and VATRate sit in the Pack Management region but are
            // checked exactly like the pack codes. The #region markers only group the source and
            // have no effect on how the rules run.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.CENumber))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_CENumber);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.RegistrationBody))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_RegistrationBody);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.VATRate))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_VATRate);

            // Worked case: an update holding PackExpiryPeriodMonths and VATRate fails twice. The
            // VATRate rule before this one and this rule each add their own message, in that
            // order.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PackExpiryPeriodMonths))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_PackExpiryPeriodMonths);
		    #endregion
            #region Patient Management
            // The Patient Management region holds a single retired code. An update carrying
            // PatientIdFormat fails here whatever else it contains.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PatientIdFormat))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_PatientIdFormat);
            #endregion
            #region Lot Management
            // The Lot Management region also holds one code. IncreaseLotModule is rejected by
            // presence alone.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.IncreaseLotModule))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_IncreaseLotModule);
		    #endregion
            #region System Admin
            // From here to the end of the System Admin region, each rule still covers exactly one
            // code. The ColourCode codes that follow come in Background/Text pairs. Each half of a
            // pair is its own rule, so sending only the Text half still fails.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.UseComplexityRating))
                    .Empty()
                    .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_UseComplexityRating);

            // The six pack colour pairs (TraySet, Soft, Inst, Ward, Single, Scope) make twelve
            // rules. A client that sends all of them gets twelve separate messages.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackBackgroundTraySet))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackBackgroundTraySet);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackTextTraySet))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackTextTraySet);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackBackgroundSoft))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackBackgroundSoft);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackTextSoft))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackTextSoft);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackBackgroundInst))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackBackgroundInst);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackTextInst))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackTextInst);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackBackgroundWard))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackBackgroundWard);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackTextWard))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackTextWard);

            // Single and Scope finish the pack colour pairs. Each code's message key is the
            // matching resource name, which keeps a failure traceable to exactly one code.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackBackgroundSingle))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackBackgroundSingle);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackTextSingle))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackTextSingle);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackBackgroundScope))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackBackgroundScope);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackTextScope))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackTextScope);

            // The stock colour codes cover eight pairs: Wrap, Tray, Instrument, Polypropylene,
            // Swab, Linen, Extra and Consumable. That makes sixteen rules in all, each checked on
            // its own.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockBackgroundWrap))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockBackgroundWrap);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockTextWrap))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockTextWrap);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockBackgroundTray))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockBackgroundTray);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockTextTray))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockTextTray);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockBackgroundInstrument))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockBackgroundInstrument);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockTextInstrument))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockTextInstrument);

            // Polypropylene and Swab follow the same Background-then-Text order as the other stock
            // pairs. Failures for the two halves appear in that order.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockBackgroundPolypropylene))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockBackgroundPolypropylene);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockTextPolypropylene))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockTextPolypropylene);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockBackgroundSwab))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockBackgroundSwab);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockTextSwab))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockTextSwab);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockBackgroundLinen))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockBackgroundLinen);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockTextLinen))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockTextLinen);

            // Extra and Consumable end the stock colour pairs. Nothing here checks whether both
            // halves of a pair appear together, only whether each one appears.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockBackgroundExtra))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockBackgroundExtra);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockTextExtra))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockTextExtra);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockBackgroundConsumable))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockBackgroundConsumable);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeStockTextConsumable))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeStockTextConsumable);

            // The screen colour codes form two pairs, Warning and Failure. That gives four rules.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeScreenBackgroundWarning))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeScreenBackgroundWarning);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeScreenTextWarning))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeScreenTextWarning);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeScreenBackgroundFailure))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeScreenBackgroundFailure);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodeScreenTextFailure))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodeScreenTextFailure);

            // The pack rating colour codes are listed as both Background codes and then both
            // Foreground codes, rather than pair by pair. The order only affects the order of the
            // messages.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackRatingBackgroundSpecialistUse))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackRatingBackgroundSpecialistUse);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackRatingBackgroundPost1997))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackRatingBackgroundPost1997);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackRatingForegroundSpecialistUse))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackRatingForegroundSpecialistUse);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ColourCodePackRatingForegroundPost1997))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_ColourCodePackRatingForegroundPost1997);

            // The remaining System Admin codes are standalone, not pairs. Each is rejected on
            // presence, whatever value its entry holds.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AskForGIAIWhenDuplicating))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_AskForGIAIWhenDuplicating);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.EnableUserCodeForProcessing))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_EnableUserCodeForProcessing);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.EnableUpdateVersion))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_EnableUpdateVersion);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.EnableReturnInfoMessage))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_EnableReturnInfoMessage);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.CheckforArchivedItemsOnDuplication))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_CheckforArchivedItemsOnDuplication);

            // LocateOperatorScan and StockGridSuppressRefresh follow the same presence-only
            // pattern.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.LocateOperatorScan))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_LocateOperatorScan);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.StockGridSuppressRefresh))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_StockGridSuppressRefresh);

            // AllowExternalMedia is the last System Admin rule. Messages for this region end here.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.AllowExternalMedia))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_AllowExternalMedia);
            #endregion
            #region Non-Conformance
            // The Non-Conformance region holds six codes, starting with three TriggerEvent
            // variants: Admin, SSD and Offsite. They are checked separately, so any combination of
            // the three gives one message for each code present.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.NonConformanceTriggerEventInAdmin))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_NonConformanceTriggerEventInAdmin);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.NonConformanceTriggerEventInSSD))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_NonConformanceTriggerEventInSSD);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.NonConformanceTriggerEventOffsite))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_NonConformanceTriggerEventOffsite);

            // The two sign-off codes are independent. Sending
            // NonConformanceRestrictSignOffForPatientImpact without
            // NonConformanceAllowSignOffOnAdd still fails, on that code only.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.NonConformanceAllowSignOffOnAdd))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_NonConformanceAllowSignOffOnAdd);

            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.NonConformanceRestrictSignOffForPatientImpact))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_NonConformanceRestrictSignOffForPatientImpact);

            // NonConformanceOffsiteViewRestrictReason closes the Non-Conformance region.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.NonConformanceOffsiteViewRestrictReason))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_NonConformanceOffsiteViewRestrictReason);
            #endregion

            #region Login Setings
            // The Login region has two codes. LoginUseAdvancedWashAreaMode is matched on
            // ReferenceCode like every other rule in this constructor.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.LoginUseAdvancedWashAreaMode))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_LoginUseAdvancedWashAreaMode);

            // This is the last rule registered. If WarnOfFailedScanOnSite is present, its message
            // comes after every other failure in the result.
            RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WarnOfFailedScanOnSite))
                .Empty()
                .WithMessage(ValidationMessageResources.SiteSettingsUpdateValidator_DeprecatedSetting_WarnOfFailedScanOnSite);
            #endregion
        }
	}
}
