/*
 * Rejects a site settings update unless its Settings list has an entry for each of a fixed set of
 * setting reference codes. The constructor registers one FluentValidation rule per code. Each rule
 * scans Settings with Exists and requires the result to equal true, so each missing code gives its
 * own failure. One rule is conditional: the rating message text is required only when the
 * show-rating-message switch is present and set to true. Apart from that switch, these rules read
 * no setting values, only whether an entry with the code exists.
 */
using System.Linq;
using FluentValidation;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Validation.Core
{
    public sealed partial class SiteSettingsUpdateValidator : AbstractValidator<SiteSettingsUpdateDTO>
    {
        /// <summary>
        /// Rules are only registered here; nothing is checked until Validate is called on an
        /// instance, which then evaluates every rule against the DTO. To require another setting
        /// code, add one more rule in the same Exists-then-Equal(true) pattern.
        /// </summary>
        public SiteSettingsUpdateValidator()
        {
            // Exists walks Settings until the first entry whose SettingDefinition.ReferenceCode
            // matches. List order therefore does not matter, a duplicate entry for the same code
            // still passes, and entries with codes not named in this constructor are ignored.
            // Example: a Settings list holding only WarnOfFailedScanOffSite passes this rule and
            // fails each of the others, giving one failure per absent code.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.WarnOfFailedScanOffSite)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PackExtraProcessMultiSelect)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PackExtraProcessIncludeModule)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PackShowArchivedInInventoryGrid)).Equal(true);
            // Each PrintFormatFor code from here through PrintFormatForPriorityLabel has its own
            // rule, so omitting any single one fails validation even when all the others are
            // supplied.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintFormatForCheckLisk)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintFormatForMainLabel)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintFormatForSecondaryLabel)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintFormatForTagLabel)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintFormatForItemActionLabel)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintFormatForTrayFlyerSheet)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintFormatForMissingLabel)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintFormatForFreeFormatLabel)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintFormatForHeavyLabel)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintFormatForPriorityLabel)).Equal(true);
            // The ShowNoSecondUseFor codes are checked for presence only; an entry whose value is
            // false or empty still satisfies its rule.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowNoSecondUseForTraySet)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowNoSecondUseForSoftPack)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowNoSecondUseForInstrumentPack)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowNoSecondUseForWardPack)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowNoSecondUseForSingle)).Equal(true);
            // The ShowISOImageFor codes follow the same presence-only rule: the entry must exist,
            // but its value is not inspected here.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowISOImageForSterilisationMethod)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowISOImageForSterileLabel)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowISOImageForManufactureDate)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowISOImageForExpiryDate)).Equal(true);
            // ShowRatingOnLabel and StockCodeDisplay are required in the same way, with no check
            // on the values they carry.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowRatingOnLabel)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.StockCodeDisplay)).Equal(true);
            // ShowPost97RatingMessage is required unconditionally here. The guarded rule that
            // follows therefore only has to handle the switch being on. When the switch is absent,
            // that guarded rule is skipped and this rule is the one that reports the missing code.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowPost97RatingMessage)).Equal(true);
            // The rating message text must be present while ShowPost97RatingMessage is on. The
            // When guard checks Exists before reading BooleanValue, so an absent switch skips the
            // rule instead of throwing; a null or false BooleanValue skips it too.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.Post97RatingMessageText) && s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowPost97RatingMessage) && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowPost97RatingMessage).BooleanValue == true).Equal(true).When(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowPost97RatingMessage) && s.Settings.FirstOrDefault(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowPost97RatingMessage).BooleanValue == true);
            // The label header, footer and user text switches and their text codes are required as
            // separate, unconditional rules. A text code such as LabelHeaderText1 must be present
            // even when its Display switch is off, unlike the rating message text above, which
            // depends on its switch.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DisplayLabelHeader)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.LabelHeaderText1)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.LabelHeaderText2)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DisplayLabelFooter)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.LabelFooterText1)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.LabelFooterText2)).Equal(true);
            // Like the header and footer pair, DisplayUserLabelText does not make
            // UserDefinedLabelText1 or UserDefinedLabelText2 conditional; all three must exist
            // regardless of the switch value.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.DisplayUserLabelText)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.UserDefinedLabelText1)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.UserDefinedLabelText2)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ShowContentSummary)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistShowInstrumentsAdded)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistShowSharpsRemovedSection)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistRepeatContentHeaderOnEachPage)).Equal(true);
            // HeavyLabelTriggerWeight only has to be present; no range or sign check is applied to
            // the weight here, so any stored value passes this validator.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.HeavyLabelTriggerWeight)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistLeftColumnLabel)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistRightColumnLabel)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintBarcode)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistFooterBarcodeCodeOnly)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistShowPendingItemActionRecords)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistAutoHidePendingItemActionBoxWhenZero)).Equal(true);
            // The checklist printing and barcode codes in this run are independent presence
            // checks; none is conditioned on PrintBarcode or on any other switch.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistPrintingDuplex)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintUsePackerRef)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.MissingItemLabelShowAll)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PrintWideBarcodeLabel)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.TrayTagGS1StyleGIAIBarcode)).Equal(true);
            // The DefaultPrints codes are required entries, but the counts they hold are not
            // validated here, so a zero or negative count is not rejected by this class.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistDefaultPrints)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.MainLabelDefaultPrints)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.SecondaryLabelDefaultPrints)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.HeavyLabelDefaultPrints)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.PriorityLabelDefaultPrints)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.MissingItemLabelDefaultPrints)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.FreeFormatLabelDefaultPrints)).Equal(true);
            // Three signature title codes are required, each by its own rule; a title entry with
            // empty text still passes because only its presence is tested.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistSignature11Title)).Equal(true);
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistSignature12Title)).Equal(true);
            // This is the last rule registered. Rules run in registration order, so failures in
            // the validation result follow the order of the codes in this constructor.
            this.RuleFor(s => s.Settings.Exists(x => x.SettingDefinition.ReferenceCode == SettingEnum.ChecklistSignature13Title)).Equal(true);
        }
    }
}
