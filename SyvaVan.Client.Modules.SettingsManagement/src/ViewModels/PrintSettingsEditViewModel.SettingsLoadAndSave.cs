/*
 * Turns the flat list of site settings carried by a SiteSettingsUpdateDTO into separate bindable
 * print-setting properties, and hands them back again. The nested SettingsViewModel constructor
 * walks model.Settings once. For each row it switches on SettingDefinition.ReferenceCode and
 * copies the row's text, boolean or number value into the matching property, so the editor starts
 * with the stored values. UpdateBaseModel later walks the same stored settings list the same way
 * and passes each row, with the current backing field, to CheckString, CheckBool, CheckNumeric or
 * UpdateBarcodeSetting. The constructor must run first, because it stores _model. The two switches
 * must stay paired: a reference code handled in only one of them is either never loaded into its
 * property or never passed back.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    public partial class PrintSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IPrintSettingsEditViewModel
    {
        #region Classes

        public sealed partial class SettingsViewModel : NotificationObject
        {
            /// <summary>
            /// Builds the editable state from the stored settings. The DTO is kept in _model for
            /// UpdateBaseModel, then each row of model.Settings is routed by its reference code
            /// into one property. Values are assigned through the public setters, so any setter
            /// whose value differs from its field's starting value raises PropertyChanged during
            /// construction. An empty Settings list leaves every property at its field default. A
            /// row whose code has no case here is skipped without error.
            /// </summary>
            public SettingsViewModel(SiteSettingsUpdateDTO model)
            {
                // The model has to be stored before the loop. UpdateBaseModel reads Settings from
                // this field rather than taking a parameter, so it walks the settings list this
                // constructor was given.
                _model = model;

                // load the settings
                foreach (var item in model.Settings)
                {
                    // Each row is dispatched on its SettingDefinition.ReferenceCode. C# rejects
                    // duplicate case labels, so every code reaches at most one branch. If the list
                    // holds two rows with the same code, both are applied in list order and the
                    // property ends up with the later row's value. SettingDefinition is read
                    // without a null check, so every row is expected to carry a definition.
                    switch (item.SettingDefinition.ReferenceCode)
                    {
                        // The picklist code feeds DefaultCheckList. Its backing field,
                        // _defaultChecklist, is the one UpdateBaseModel passes back for the same
                        // code, so the two switches stay in step for this row.
                        case SettingEnum.picklist:
                            {
                                DefaultCheckList = item.TextValue;
                                break;
                            }
                        // Text settings copy TextValue as it is, with no trimming and no empty
                        // check, so a null or empty string stays null or empty in the property. A
                        // value equal to the field's current contents raises no notification,
                        // because of the setter's equality test.
                        case SettingEnum.TrayFlyerSheetTemplate:
                            {
                                DefaultTrayFlyerSheet = item.TextValue;
                                break;
                            }
                        // DefaultMainLabel's setter only compares, stores and notifies, so loading
                        // a label name here does nothing to check that the name is valid.
                        case SettingEnum.DefaultMainLabel:
                            {
                                DefaultMainLabel = item.TextValue;
                                break;
                            }
                        // The secondary label default is another plain text copy. On save it is
                        // paired with _defaultSecondaryLabel, so edits must end up in that field
                        // to be passed back.
                        case SettingEnum.DefaultSecondaryLabel:
                            {
                                DefaultSecondaryLabel = item.TextValue;
                                break;
                            }
                        // The DefaultItemLabel code lands in DefaultTagLabel, and UpdateBaseModel
                        // pairs the same code with _defaultTagLabel. The setting name and the
                        // property name differ, so trace this value by reference code, not by
                        // name.
                        case SettingEnum.DefaultItemLabel:
                            {
                                DefaultTagLabel = item.TextValue;
                                break;
                            }
                        // The heavy-label template name is held apart from the heavy-label print
                        // count and trigger weight further down. Each of the three is its own row
                        // with its own reference code.
                        case SettingEnum.DefaultHeavyLabel:
                            {
                                DefaultHeavyLabel = item.TextValue;
                                break;
                            }
                        case SettingEnum.DefaultPriorityLabel:
                            {
                                DefaultPriorityLabel = item.TextValue;
                                break;
                            }
                        case SettingEnum.DefaultMissingLabel:
                            {
                                DefaultMissingLabel = item.TextValue;
                                break;
                            }
                        case SettingEnum.DefaultFreeFormatLabel:
                            {
                                DefaultFreeFormatLabel = item.TextValue;
                                break;
                            }
                        // DefaultItemAction is stored in DefaultItemActionLabel as text, like the
                        // label template names above it. It is paired with _defaultItemActionLabel
                        // when saving.
                        case SettingEnum.DefaultItemAction:
                            {
                                DefaultItemActionLabel = item.TextValue;
                                break;
                            }
                        // Boolean rows are read through BooleanValue.Value with no presence check
                        // first, so loading relies on every boolean setting row carrying a value.
                        // The conditional operator around it maps true to true and false to false
                        // and leaves the result unchanged.
                        case SettingEnum.NoSecondUseTraySet:
                            {
                                NoSecondUseTraySet = item.BooleanValue.Value ? true : false;
                                break;
                            }
                        case SettingEnum.NoSecondUseSoftPack:
                            {
                                NoSecondUseSoftPack = item.BooleanValue.Value ? true : false;
                                break;
                            }
                        case SettingEnum.NoSecondUseInstrumentPack:
                            {
                                NoSecondUseInstrumentPack = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.NoSecondUseWardPack:
                            {
                                NoSecondUseWardPack = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.NoSecondUseSingles:
                            {
                                NoSecondUseSingles = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ShowSterileMethod:
                            {
                                ShowSterileMethod = item.BooleanValue.Value;
                                break;
                            }
                        // ShowSterileDesignation loads into ShowSterileLabel and is saved from
                        // _showSterileLabel. As with the other pairs whose names differ, the
                        // reference code is the link between load and save.
                        case SettingEnum.ShowSterileDesignation:
                            {
                                ShowSterileLabel = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ShowManufactureDate:
                            {
                                ShowManufactureDate = item.BooleanValue.Value;
                                break;
                            }
                        // Each Show flag is an independent boolean. Nothing here ties the
                        // expiry-date flag to the manufacture-date flag, so any mix of the two can
                        // be loaded.
                        case SettingEnum.ShowExpiryDate:
                            {
                                ShowExpiryDate = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ShowRating:
                            {
                                ShowRating = item.BooleanValue.Value;
                                break;
                            }
                        // UseGIAIStockCode is handled as text, not as a boolean: its TextValue
                        // goes to StockCodeDisplay and CheckString is used on save. A row for this
                        // code is therefore read through TextValue, and its BooleanValue is never
                        // looked at.
                        case SettingEnum.UseGIAIStockCode:
                            {
                                StockCodeDisplay = item.TextValue;
                                break;
                            }
                        // ShowContentSummary sits at a different position in the save switch. Case
                        // order has no effect in a switch on an enum, so rows can arrive in any
                        // order.
                        case SettingEnum.ShowContentSummary:
                            {
                                ShowContentSummary = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ShowPost97RatingMessage:
                            {
                                ShowPost97RatingMessage = item.BooleanValue.Value;
                                break;
                            }
                        // The rating message text is its own row, loaded whatever the
                        // ShowPost97RatingMessage flag says, so the stored message is kept in
                        // Post97RatingMessageText even while the flag is false.
                        case SettingEnum.Post97RatingMessageText:
                            {
                                Post97RatingMessageText = item.TextValue;
                                break;
                            }
                        case SettingEnum.LabelTransferPointLevelDisplay:
                            {
                                LabelTransferPointLevelDisplay = item.TextValue;
                                break;
                            }
                        // Seven checklist flags follow, each a plain boolean copy. The property
                        // CheckListShowInstrumentsAdded has a capital L, while the field used on
                        // save is _checklistShowInstrumentsAdded, another pair joined only by the
                        // reference code.
                        case SettingEnum.ChecklistShowInstrumentsAdded:
                            {
                                CheckListShowInstrumentsAdded = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistShowSharpsRemovedSection:
                            {
                                ChecklistShowSharpsRemovedSection = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistRepeatContentHeaderOnEachPage:
                            {
                                ChecklistRepeatContentHeaderOnEachPage = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistFooterBarcodeCodeOnly:
                            {
                                ChecklistFooterBarcodeCodeOnly = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistShowPendingItemActionRecords:
                            {
                                ChecklistShowPendingItemActionRecords = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistAutoHidePendingItemActionBoxWhenZero:
                            {
                                ChecklistAutoHidePendingItemActionBoxWhenZero = item.BooleanValue.Value;
                                break;
                            }
                        // Duplex printing is loaded as a flag like the other checklist options.
                        // This code neither checks it against the checklist print count nor
                        // derives it from that count.
                        case SettingEnum.ChecklistPrintingDuplex:
                            {
                                ChecklistPrintingDuplex = item.BooleanValue.Value;
                                break;
                            }
                        // Print counts come from NumberValue and are cast to int, which drops any
                        // fractional part toward zero: a stored 2.7 loads as 2, and -1.5 loads as
                        // -1. As with booleans, .Value is read with no presence check, and no
                        // range check stops a zero or negative count from being loaded.
                        case SettingEnum.HeavyLabelDefaultPrints:
                            {
                                HeavyLabelDefaultPrints = (int)item.NumberValue.Value;
                                break;
                            }
                        case SettingEnum.PriorityLabelDefaultPrints:
                            {
                                PriorityLabelDefaultPrints = (int)item.NumberValue.Value;
                                break;
                            }
                        case SettingEnum.MissingItemLabelDefaultPrints:
                            {
                                MissingItemLabelDefaultPrints = (int)item.NumberValue.Value;
                                break;
                            }
                        case SettingEnum.FreeFormatLabelDefaultPrints:
                            {
                                FreeFormatLabelDefaultPrints = (int)item.NumberValue.Value;
                                break;
                            }
                        case SettingEnum.MissingItemLabelShowAll:
                            {
                                MissingItemLabelShowAll = item.BooleanValue.Value;
                                break;
                            }
                        // HeavyLabelTriggerWeight is the one number row assigned without the (int)
                        // cast used for the print counts, so whatever precision NumberValue
                        // carries reaches the property; a stored 2.5 stays 2.5 here.
                        case SettingEnum.HeavyLabelTriggerWeight:
                            {
                                HeavyLabelTriggerWeight = item.NumberValue.Value;
                                break;
                            }
                        // ChecklistDefaultPrints, MainLabelDefaultPrints and
                        // SecondaryLabelDefaultPrints use the same truncating int cast as the
                        // other print counts, so 3.9 loads as 3.
                        case SettingEnum.ChecklistDefaultPrints:
                            {
                                ChecklistDefaultPrints = (int)item.NumberValue.Value;
                                break;
                            }
                        case SettingEnum.MainLabelDefaultPrints:
                            {
                                MainLabelDefaultPrints = (int)item.NumberValue.Value;
                                break;
                            }
                        case SettingEnum.SecondaryLabelDefaultPrints:
                            {
                                SecondaryLabelDefaultPrints = (int)item.NumberValue.Value;
                                break;
                            }
                        // Header, footer and user-text settings each come as one display flag plus
                        // two text rows. The texts are loaded whether or not their flag is set, so
                        // a disabled header still keeps its stored text in the properties.
                        case SettingEnum.DisplayLabelHeader:
                            {
                                DisplayLabelHeader = item.BooleanValue.Value;
                                break;
                            }
                        // LabelHeaderOne and LabelHeaderTwo are saved from _labelHeader1 and
                        // _labelHeader2, with digits in place of words. The footer and user-text
                        // pairs below follow the same property-versus-field naming.
                        case SettingEnum.LabelHeaderOne:
                            {
                                LabelHeaderOne = item.TextValue;
                                break;
                            }
                        case SettingEnum.LabelHeaderTwo:
                            {
                                LabelHeaderTwo = item.TextValue;
                                break;
                            }
                        case SettingEnum.DisplayLabelFooter:
                            {
                                DisplayLabelFooter = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.LabelFooterOne:
                            {
                                LabelFooterOne = item.TextValue;
                                break;
                            }
                        case SettingEnum.LabelFooterTwo:
                            {
                                LabelFooterTwo = item.TextValue;
                                break;
                            }
                        // DisplayUserText is a separate row from the two text rows after it.
                        // Clearing the flag leaves UserDefinedTextOne and UserDefinedTextTwo as
                        // they were loaded.
                        case SettingEnum.DisplayUserText:
                            {
                                DisplayUserText = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.UserDefinedTextOne:
                            {
                                UserDefinedTextOne = item.TextValue;
                                break;
                            }
                        case SettingEnum.UserDefinedTextTwo:
                            {
                                UserDefinedTextTwo = item.TextValue;
                                break;
                            }

                        // UseGIAICode is a boolean, unlike UseGIAIStockCode above, which is text.
                        // The two codes are separate rows and are loaded independently of each
                        // other.
                        case SettingEnum.UseGIAICode:
                            {
                                UseGIAICode = item.BooleanValue.Value;
                                break;
                            }
                        // The left and right checklist column headings are independent text rows.
                        // Either can be null or empty without affecting the other.
                        case SettingEnum.ChecklistLeftColumnLabel:
                            {
                                ChecklistLeftColumnLabel = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistRightColumnLabel:
                            {
                                ChecklistRightColumnLabel = item.TextValue;
                                break;
                            }
                        case SettingEnum.PrintUsePackerRef:
                            {
                                PrintUsePackerRef = item.BooleanValue.Value;
                                break;
                            }
                        // The checklist signature settings form twelve blocks numbered 11 to 13,
                        // 21 to 23, 31 to 33 and 41 to 43. Each block has a text title, a
                        // DateRequired flag and an Autocomplete flag, which gives 36 cases in this
                        // switch. Adding a block means adding three cases here and three matching
                        // cases in UpdateBaseModel.
                        case SettingEnum.ChecklistSignature11Title:
                            {
                                ChecklistSignature11Title = item.TextValue;
                                break;
                            }
                        // DateRequired and Autocomplete are independent booleans. Nothing here
                        // makes one depend on the other or on the title being non-empty, so a
                        // block can load with its flags set and an empty title.
                        case SettingEnum.ChecklistSignature11DateRequired:
                            {
                                ChecklistSignature11DateRequired = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature11Autocomplete:
                            {
                                ChecklistSignature11Autocomplete = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature12Title:
                            {
                                ChecklistSignature12Title = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistSignature12DateRequired:
                            {
                                ChecklistSignature12DateRequired = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature12Autocomplete:
                            {
                                ChecklistSignature12Autocomplete = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature13Title:
                            {
                                ChecklistSignature13Title = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistSignature13DateRequired:
                            {
                                ChecklistSignature13DateRequired = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature13Autocomplete:
                            {
                                ChecklistSignature13Autocomplete = item.BooleanValue.Value;
                                break;
                            }
                        // The blocks numbered 21 to 23 follow the same title, date and
                        // autocomplete pattern. Each number has its own properties, so block 21
                        // and block 12 never share a value.
                        case SettingEnum.ChecklistSignature21Title:
                            {
                                ChecklistSignature21Title = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistSignature21DateRequired:
                            {
                                ChecklistSignature21DateRequired = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature21Autocomplete:
                            {
                                ChecklistSignature21Autocomplete = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature22Title:
                            {
                                ChecklistSignature22Title = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistSignature22DateRequired:
                            {
                                ChecklistSignature22DateRequired = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature22Autocomplete:
                            {
                                ChecklistSignature22Autocomplete = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature23Title:
                            {
                                ChecklistSignature23Title = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistSignature23DateRequired:
                            {
                                ChecklistSignature23DateRequired = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature23Autocomplete:
                            {
                                ChecklistSignature23Autocomplete = item.BooleanValue.Value;
                                break;
                            }
                        // The 31 to 33 blocks repeat the pattern. Every title here is a plain
                        // TextValue copy with no length or empty check.
                        case SettingEnum.ChecklistSignature31Title:
                            {
                                ChecklistSignature31Title = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistSignature31DateRequired:
                            {
                                ChecklistSignature31DateRequired = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature31Autocomplete:
                            {
                                ChecklistSignature31Autocomplete = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature32Title:
                            {
                                ChecklistSignature32Title = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistSignature32DateRequired:
                            {
                                ChecklistSignature32DateRequired = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature32Autocomplete:
                            {
                                ChecklistSignature32Autocomplete = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature33Title:
                            {
                                ChecklistSignature33Title = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistSignature33DateRequired:
                            {
                                ChecklistSignature33DateRequired = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature33Autocomplete:
                            {
                                ChecklistSignature33Autocomplete = item.BooleanValue.Value;
                                break;
                            }
                        // The 41 to 43 blocks close the signature set. A number outside these
                        // twelve has no case here, so it is never loaded.
                        case SettingEnum.ChecklistSignature41Title:
                            {
                                ChecklistSignature41Title = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistSignature41DateRequired:
                            {
                                ChecklistSignature41DateRequired = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature41Autocomplete:
                            {
                                ChecklistSignature41Autocomplete = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature42Title:
                            {
                                ChecklistSignature42Title = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistSignature42DateRequired:
                            {
                                ChecklistSignature42DateRequired = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature42Autocomplete:
                            {
                                ChecklistSignature42Autocomplete = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature43Title:
                            {
                                ChecklistSignature43Title = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistSignature43DateRequired:
                            {
                                ChecklistSignature43DateRequired = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.ChecklistSignature43Autocomplete:
                            {
                                ChecklistSignature43Autocomplete = item.BooleanValue.Value;
                                break;
                            }
                        // PrintBarcodeLabel is the only code in this switch not assigned straight
                        // to a property. Its TextValue is handed to SetBarcodeSetting, and on save
                        // the whole row goes to UpdateBarcodeSetting instead of a Check helper.
                        // Any change to how this text is read therefore has to be made in both
                        // places.
                        case SettingEnum.PrintBarcodeLabel:
                            {
                                SetBarcodeSetting(item.TextValue);
                                break;
                            }
                        case SettingEnum.TodayReportOver24HourPeriod:
                            {
                                TodayReportOver24HourPeriod = item.BooleanValue.Value;
                                break;
                            }
                        // The checklist form name, revision and conform comment are text rows
                        // loaded into FormName, Revision and ConformComment, whose names drop the
                        // Checklist prefix found in their reference codes. On save they pair with
                        // _formName, _revision and _conformComment.
                        case SettingEnum.ChecklistFormName:
                            {
                                FormName = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistRevision:
                            {
                                Revision = item.TextValue;
                                break;
                            }
                        case SettingEnum.ChecklistConformComment:
                            {
                                ConformComment = item.TextValue;
                                break;
                            }

                        // The two DeconCert settings are plain booleans. Nothing here links
                        // showing the operator name to the offsite flag.
                        case SettingEnum.DeconCertDetailsOffsite:
                            {
                                DeconCertDetailsOffsite = item.BooleanValue.Value;
                                break;
                            }
                        case SettingEnum.DeconCertShowOperatorName:
                            {
                                DeconCertShowOperatorName = item.BooleanValue.Value;
                                break;
                            }
                        // PrintWideBarcodeLabel is a boolean row of its own, loaded separately
                        // from PrintBarcodeLabel, which is the text row routed through
                        // SetBarcodeSetting.
                        case SettingEnum.PrintWideBarcodeLabel:
                            {
                                PrintWideBarcodeLabel = item.BooleanValue.Value;
                                break;
                            }
                        // Last handled code. Any SettingEnum value without a case falls through
                        // the switch and is skipped, both here and in UpdateBaseModel.
                        case SettingEnum.TrayTagGS1StyleGIAIBarcode:
                            {
                                TrayTagGS1StyleGIAIBarcode = item.BooleanValue.Value;
                                break;
                            }
                    }
                }
            }

            /// <summary>
            /// Carries edits back toward the model. It walks the Settings list stored by the
            /// constructor again and, for each row, hands the row and the current backing field to
            /// the helper for that value kind. It reads fields rather than properties, so it sees
            /// what the setters stored and raises no change notification itself. Rows whose codes
            /// have no case are left alone by this method. If nothing is edited in between, calling
            /// it twice passes the same field values both times.
            /// </summary>
            public void UpdateBaseModel()
            {
                // The loop runs over _model.Settings, so the constructor must have run first. Rows
                // are visited in list order, and duplicate rows for one code each get the same
                // field value.
                foreach (var item in _model.Settings)
                {
                    // Case order here differs a little from the constructor's; for example,
                    // ShowContentSummary comes after LabelTransferPointLevelDisplay. That has no
                    // effect, because each code maps to one case, but the two switches cannot be
                    // compared line by line.
                    switch (item.SettingDefinition.ReferenceCode)
                    {
                        case SettingEnum.picklist:
                            {
                                // The picklist row is paired with _defaultChecklist, the field
                                // behind DefaultCheckList, so an edit made through that property
                                // is what CheckString receives here.
                                CheckString(item, _defaultChecklist);
                                break;
                            }
                        case SettingEnum.TrayFlyerSheetTemplate:
                            {
                                CheckString(item, _defaultTrayFlyerSheet);
                                break;
                            }
                        case SettingEnum.DefaultMainLabel:
                            {
                                // _defaultMainLabel is the field the DefaultMainLabel setter
                                // writes. The other label defaults use the same one-field-per-code
                                // pairing.
                                CheckString(item, _defaultMainLabel);
                                break;
                            }
                        case SettingEnum.DefaultSecondaryLabel:
                            {
                                CheckString(item, _defaultSecondaryLabel);
                                break;
                            }
                        case SettingEnum.DefaultItemLabel:
                            {
                                CheckString(item, _defaultTagLabel);
                                break;
                            }
                        case SettingEnum.DefaultHeavyLabel:
                            {
                                CheckString(item, _defaultHeavyLabel);
                                break;
                            }
                        case SettingEnum.DefaultPriorityLabel:
                            {
                                CheckString(item, _defaultPriorityLabel);
                                break;
                            }
                        case SettingEnum.DefaultMissingLabel:
                            {
                                CheckString(item, _defaultMissingLabel);
                                break;
                            }
                        case SettingEnum.DefaultFreeFormatLabel:
                            {
                                CheckString(item, _defaultFreeFormatLabel);
                                break;
                            }
                        case SettingEnum.DefaultItemAction:
                            {
                                CheckString(item, _defaultItemActionLabel);
                                break;
                            }
                        case SettingEnum.NoSecondUseTraySet:
                            {
                                CheckBool(item, _noSecondUseTraySet);
                                break;
                            }
                        case SettingEnum.NoSecondUseSoftPack:
                            {
                                CheckBool(item, _noSecondUseSoftPack);
                                break;
                            }
                        case SettingEnum.NoSecondUseInstrumentPack:
                            {
                                CheckBool(item, _noSecondUseInstrumentPack);
                                break;
                            }
                        case SettingEnum.NoSecondUseWardPack:
                            {
                                CheckBool(item, _noSecondUseWardPack);
                                break;
                            }
                        case SettingEnum.NoSecondUseSingles:
                            {
                                CheckBool(item, _noSecondUseSingle);
                                break;
                            }
                        case SettingEnum.ShowSterileMethod:
                            {
                                CheckBool(item, _showSterileMethod);
                                break;
                            }
                        case SettingEnum.ShowSterileDesignation:
                            {
                                CheckBool(item, _showSterileLabel);
                                break;
                            }
                        case SettingEnum.ShowManufactureDate:
                            {
                                CheckBool(item, _showManufactureDate);
                                break;
                            }
                        case SettingEnum.ShowExpiryDate:
                            {
                                CheckBool(item, _showExpiryDate);
                                break;
                            }
                        case SettingEnum.ShowRating:
                            {
                                CheckBool(item, _showRating);
                                break;
                            }
                        case SettingEnum.UseGIAIStockCode:
                            {
                                // UseGIAIStockCode is saved with CheckString, matching the
                                // TextValue read used when loading.
                                CheckString(item, _stockCodeDisplay);
                                break;
                            }
                        case SettingEnum.ShowPost97RatingMessage:
                            {
                                CheckBool(item, _showPost97RatingMessage);
                                break;
                            }
                        case SettingEnum.Post97RatingMessageText:
                            {
                                CheckString(item, _post97RatingMessageText);
                                break;
                            }
                        case SettingEnum.LabelTransferPointLevelDisplay:
                            {
                                CheckString(item, _labelTransferPointLevelDisplay);
                                break;
                            }
                        case SettingEnum.ShowContentSummary:
                            {
                                CheckBool(item, _showContentSummary);
                                break;
                            }
                        case SettingEnum.ChecklistShowInstrumentsAdded:
                            {
                                CheckBool(item, _checklistShowInstrumentsAdded);
                                break;
                            }
                        case SettingEnum.ChecklistShowSharpsRemovedSection:
                            {
                                CheckBool(item, _checklistShowSharpsRemovedSection);
                                break;
                            }
                        case SettingEnum.ChecklistRepeatContentHeaderOnEachPage:
                            {
                                CheckBool(item, _checklistRepeatContentHeaderOnEachPage);
                                break;
                            }
                        case SettingEnum.ChecklistFooterBarcodeCodeOnly:
                            {
                                CheckBool(item, _checklistFooterBarcodeCodeOnly);
                                break;
                            }
                        case SettingEnum.ChecklistShowPendingItemActionRecords:
                            {
                                CheckBool(item, _checklistShowPendingItemActionRecords);
                                break;
                            }
                        case SettingEnum.ChecklistAutoHidePendingItemActionBoxWhenZero:
                            {
                                CheckBool(item, _checklistAutoHidePendingItemActionBoxWhenZero);
                                break;
                            }
                        case SettingEnum.ChecklistPrintingDuplex:
                            {
                                CheckBool(item, _checklistPrintingDuplex);
                                break;
                            }
                        case SettingEnum.HeavyLabelDefaultPrints:
                            {
                                // The field is passed as it stands. For print counts that came
                                // from the constructor, that is the truncated int, so a stored 2.7
                                // that was never edited is offered back as 2.
                                CheckNumeric(item, _heavyLabelDefaultPrints);
                                break;
                            }
                        case SettingEnum.PriorityLabelDefaultPrints:
                            {
                                CheckNumeric(item, _priorityLabelDefaultPrints);
                                break;
                            }
                        case SettingEnum.MissingItemLabelDefaultPrints:
                            {
                                CheckNumeric(item, _missingItemLabelDefaultPrints);
                                break;
                            }
                        case SettingEnum.FreeFormatLabelDefaultPrints:
                            {
                                CheckNumeric(item, _freeFormatLabelDefaultPrints);
                                break;
                            }
                        case SettingEnum.MissingItemLabelShowAll:
                            {
                                CheckBool(item, _missingItemLabelShowAll);
                                break;
                            }
                        case SettingEnum.HeavyLabelTriggerWeight:
                            {
                                // HeavyLabelTriggerWeight also goes to CheckNumeric, but it was
                                // loaded without the int cast, so its field keeps the precision it
                                // was loaded with.
                                CheckNumeric(item, _heavyLabelTriggerWeight);
                                break;
                            }
                        case SettingEnum.ChecklistDefaultPrints:
                            {
                                CheckNumeric(item, _checklistDefaultPrints);
                                break;
                            }
                        case SettingEnum.MainLabelDefaultPrints:
                            {
                                CheckNumeric(item, _mainLabelDefaultPrints);
                                break;
                            }
                        case SettingEnum.SecondaryLabelDefaultPrints:
                            {
                                CheckNumeric(item, _secondaryLabelDefaultPrints);
                                break;
                            }
                        case SettingEnum.DisplayLabelHeader:
                            {
                                CheckBool(item, _displayLabelHeader);
                                break;
                            }
                        case SettingEnum.LabelHeaderOne:
                            {
                                // _labelHeader1 and _labelHeader2 are the fields passed for the
                                // LabelHeaderOne and LabelHeaderTwo codes. The same digit
                                // numbering holds for the footer and user-text fields below.
                                CheckString(item, _labelHeader1);
                                break;
                            }
                        case SettingEnum.LabelHeaderTwo:
                            {
                                CheckString(item, _labelHeader2);
                                break;
                            }
                        case SettingEnum.DisplayLabelFooter:
                            {
                                CheckBool(item, _displayLabelFooter);
                                break;
                            }
                        case SettingEnum.LabelFooterOne:
                            {
                                CheckString(item, _labelFooter1);
                                break;
                            }
                        case SettingEnum.LabelFooterTwo:
                            {
                                CheckString(item, _labelFooter2);
                                break;
                            }
                        case SettingEnum.DisplayUserText:
                            {
                                CheckBool(item, _displayUserText);
                                break;
                            }
                        case SettingEnum.UserDefinedTextOne:
                            {
                                CheckString(item, _userText1);
                                break;
                            }
                        case SettingEnum.UserDefinedTextTwo:
                            {
                                CheckString(item, _userText2);
                                break;
                            }

                        case SettingEnum.UseGIAICode:
                            {
                                CheckBool(item, _useGIAICode);
                                break;
                            }

                        case SettingEnum.ChecklistLeftColumnLabel:
                            {
                                CheckString(item, _checklistLeftColumnLabel);
                                break;
                            }
                        case SettingEnum.ChecklistRightColumnLabel:
                            {
                                CheckString(item, _checklistRightColumnLabel);
                                break;
                            }
                        case SettingEnum.PrintUsePackerRef:
                            {
                                CheckBool(item, _printUsePackerRef);
                                break;
                            }
                        // The 36 signature cases mirror the constructor's: CheckString for each
                        // title, and CheckBool for each DateRequired and Autocomplete flag, using
                        // fields named after the same block numbers.
                        case SettingEnum.ChecklistSignature11Title:
                            {
                                CheckString(item, _checklistSignature11Title);
                                break;
                            }
                        case SettingEnum.ChecklistSignature11DateRequired:
                            {
                                CheckBool(item, _checklistSignature11DateRequired);
                                break;
                            }
                        case SettingEnum.ChecklistSignature11Autocomplete:
                            {
                                CheckBool(item, _checklistSignature11Autocomplete);
                                break;
                            }
                        case SettingEnum.ChecklistSignature12Title:
                            {
                                CheckString(item, _checklistSignature12Title);
                                break;
                            }
                        case SettingEnum.ChecklistSignature12DateRequired:
                            {
                                CheckBool(item, _checklistSignature12DateRequired);
                                break;
                            }
                        case SettingEnum.ChecklistSignature12Autocomplete:
                            {
                                CheckBool(item, _checklistSignature12Autocomplete);
                                break;
                            }
                        case SettingEnum.ChecklistSignature13Title:
                            {
                                CheckString(item, _checklistSignature13Title);
                                break;
                            }
                        case SettingEnum.ChecklistSignature13DateRequired:
                            {
                                CheckBool(item, _checklistSignature13DateRequired);
                                break;
                            }
                        case SettingEnum.ChecklistSignature13Autocomplete:
                            {
                                CheckBool(item, _checklistSignature13Autocomplete);
                                break;
                            }
                        case SettingEnum.ChecklistSignature21Title:
                            {
                                CheckString(item, _checklistSignature21Title);
                                break;
                            }
                        case SettingEnum.ChecklistSignature21DateRequired:
                            {
                                CheckBool(item, _checklistSignature21DateRequired);
                                break;
                            }
                        case SettingEnum.ChecklistSignature21Autocomplete:
                            {
                                CheckBool(item, _checklistSignature21Autocomplete);
                                break;
                            }
                        case SettingEnum.ChecklistSignature22Title:
                            {
                                CheckString(item, _checklistSignature22Title);
                                break;
                            }
                        case SettingEnum.ChecklistSignature22DateRequired:
                            {
                                CheckBool(item, _checklistSignature22DateRequired);
                                break;
                            }
                        case SettingEnum.ChecklistSignature22Autocomplete:
                            {
                                CheckBool(item, _checklistSignature22Autocomplete);
                                break;
                            }
                        case SettingEnum.ChecklistSignature23Title:
                            {
                                CheckString(item, _checklistSignature23Title);
                                break;
                            }
                        case SettingEnum.ChecklistSignature23DateRequired:
                            {
                                CheckBool(item, _checklistSignature23DateRequired);
                                break;
                            }
                        case SettingEnum.ChecklistSignature23Autocomplete:
                            {
                                CheckBool(item, _checklistSignature23Autocomplete);
                                break;
                            }
                        case SettingEnum.ChecklistSignature31Title:
                            {
                                CheckString(item, _checklistSignature31Title);
                                break;
                            }
                        case SettingEnum.ChecklistSignature31DateRequired:
                            {
                                CheckBool(item, _checklistSignature31DateRequired);
                                break;
                            }
                        case SettingEnum.ChecklistSignature31Autocomplete:
                            {
                                CheckBool(item, _checklistSignature31Autocomplete);
                                break;
                            }
                        case SettingEnum.ChecklistSignature32Title:
                            {
                                CheckString(item, _checklistSignature32Title);
                                break;
                            }
                        case SettingEnum.ChecklistSignature32DateRequired:
                            {
                                CheckBool(item, _checklistSignature32DateRequired);
                                break;
                            }
                        case SettingEnum.ChecklistSignature32Autocomplete:
                            {
                                CheckBool(item, _checklistSignature32Autocomplete);
                                break;
                            }
                        case SettingEnum.ChecklistSignature33Title:
                            {
                                CheckString(item, _checklistSignature33Title);
                                break;
                            }
                        case SettingEnum.ChecklistSignature33DateRequired:
                            {
                                CheckBool(item, _checklistSignature33DateRequired);
                                break;
                            }
                        case SettingEnum.ChecklistSignature33Autocomplete:
                            {
                                CheckBool(item, _checklistSignature33Autocomplete);
                                break;
                            }
                        case SettingEnum.ChecklistSignature41Title:
                            {
                                CheckString(item, _checklistSignature41Title);
                                break;
                            }
                        case SettingEnum.ChecklistSignature41DateRequired:
                            {
                                CheckBool(item, _checklistSignature41DateRequired);
                                break;
                            }
                        case SettingEnum.ChecklistSignature41Autocomplete:
                            {
                                CheckBool(item, _checklistSignature41Autocomplete);
                                break;
                            }
                        case SettingEnum.ChecklistSignature42Title:
                            {
                                CheckString(item, _checklistSignature42Title);
                                break;
                            }
                        case SettingEnum.ChecklistSignature42DateRequired:
                            {
                                CheckBool(item, _checklistSignature42DateRequired);
                                break;
                            }
                        case SettingEnum.ChecklistSignature42Autocomplete:
                            {
                                CheckBool(item, _checklistSignature42Autocomplete);
                                break;
                            }
                        case SettingEnum.ChecklistSignature43Title:
                            {
                                CheckString(item, _checklistSignature43Title);
                                break;
                            }
                        case SettingEnum.ChecklistSignature43DateRequired:
                            {
                                CheckBool(item, _checklistSignature43DateRequired);
                                break;
                            }
                        case SettingEnum.ChecklistSignature43Autocomplete:
                            {
                                CheckBool(item, _checklistSignature43Autocomplete);
                                break;
                            }
                        case SettingEnum.PrintBarcodeLabel:
                            {
                                // Unlike every other case, this one passes no backing field. That
                                // matches the constructor, where this row alone goes through
                                // SetBarcodeSetting instead of a property.
                                UpdateBarcodeSetting(item);
                                break;
                            }
                        case SettingEnum.TodayReportOver24HourPeriod:
                            {
                                CheckBool(item, _todayReportOver24HourPeriod);
                                break;
                            }
                        case SettingEnum.ChecklistFormName:
                            {
                                CheckString(item, _formName);
                                break;
                            }
                        case SettingEnum.ChecklistRevision:
                            {
                                CheckString(item, _revision);
                                break;
                            }
                        case SettingEnum.ChecklistConformComment:
                            {
                                CheckString(item, _conformComment);
                                break;
                            }
                        case SettingEnum.DeconCertDetailsOffsite:
                            {
                                CheckBool(item, _deconCertDetailsOffsite);
                                break;
                            }
                        case SettingEnum.DeconCertShowOperatorName:
                            {
                                CheckBool(item, _deconCertShowOperatorName);
                                break;
                            }
                        case SettingEnum.PrintWideBarcodeLabel:
                            {
                                CheckBool(item, _printWideBarcodeLabel);
                                break;
                            }
                        // The save switch ends with the same code as the constructor's. A new
                        // setting needs a case in both switches for a loaded value to also be
                        // passed back.
                        case SettingEnum.TrayTagGS1StyleGIAIBarcode:
                            {
                                CheckBool(item, _trayTagGS1StyleGIAIBarcode);
                                break;
                            }
                    }
                }
            }

            #region Labels

            #region Checklist Specific

            /// <summary>
            /// Holds the picklist row's TextValue. The early return on equal values stops a
            /// repeated load or an identical edit from raising PropertyChanged. String == compares
            /// contents, so two different string objects holding the same text count as equal.
            /// </summary>
            public string DefaultCheckList
            {
                get { return _defaultChecklist; }
                set
                {
                    if (_defaultChecklist == value) return;
                    _defaultChecklist = value;
                    // The lambda form lets NotificationObject take the property name from the
                    // expression, so renaming the property keeps the notified name correct without
                    // a string literal.
                    RaisePropertyChanged(() => DefaultCheckList);
                }
            }

            /// <summary>
            /// Holds the TrayFlyerSheetTemplate row's text. A null value equals only a null field,
            /// so switching between null and an empty string does raise a notification.
            /// </summary>
            public string DefaultTrayFlyerSheet
            {
                get { return _defaultTrayFlyerSheet; }
                set
                {
                    if (_defaultTrayFlyerSheet == value) return;
                    _defaultTrayFlyerSheet = value;
                    RaisePropertyChanged(() => DefaultTrayFlyerSheet);
                }
            }

            #endregion

            /// <summary>
            /// Holds the DefaultMainLabel row's text. The constructor assigns through this setter,
            /// so loading text that matches the field's current value raises nothing, while
            /// differing text raises one notification per assignment.
            /// </summary>
            public string DefaultMainLabel
            {
                get { return _defaultMainLabel; }
                set
                {
                    if (_defaultMainLabel == value) return;
                    _defaultMainLabel = value;
                    RaisePropertyChanged(() => DefaultMainLabel);
                }
            }

            #endregion
        }

        #endregion
    }
}
