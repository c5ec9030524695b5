/*
 * Copies the label quantities edited in the default-print rows back onto the site's numeric
 * settings. UpdateDefaultPrints walks _defaultPrints and picks a fixed group of seven settings by
 * each row's item type. It compares each row quantity with that setting's NumberValue. Only a
 * setting that differs takes the new value and has IsChanged raised, so settings the user left
 * alone keep whatever flag they already had. The rows and the settings are shared state of this
 * partial view model: _defaultPrints has to be filled, and GetSetting has to return an object for
 * every key used here, because each result is dereferenced without a check.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    public partial class PrintSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IPrintSettingsEditViewModel
    {
        /// <summary>
        /// Returns nothing; its whole effect is left on the setting objects that GetSetting hands
        /// back. Every item type reads the same seven row fields in the same order: ChecklistQty,
        /// MainLabelQty, SecondaryLabelQty, HeavyLabelQty, PriorityLabelQty, MissingLabelQty and
        /// FreeFormatLabelQty. Each field is sent to the matching setting of that type's group.
        /// </summary>
        private void UpdateDefaultPrints()
        {
            // Rows are handled in list order, and nothing here rejects two rows with the same
            // ItemType. In that case the later row is compared against values the earlier row
            // already wrote, so the last row's quantities win, and any flag the earlier row raised
            // stays raised. An empty list leaves every setting untouched.
            foreach (var defaultPrint in _defaultPrints)
            {
                // Reused for all seven lookups in a case. Each assignment is followed by its own
                // compare, so the variable never carries a value from one setting into the next
                // block.
                SettingDTO setting;

                // Only six item types have a settings group. Any other ItemType falls to the
                // default branch, and its quantities are dropped without an error.
                switch (defaultPrint.ItemType)
                {
                    // Instrument sets map onto keys that don't share a common prefix. The
                    // checklist quantity goes to InstrumentLabels, the main label to TrayLabel,
                    // the secondary label to InstrumentOnSideOfTray, the priority label to
                    // PriorityTrayAndSideOfTray and the missing label to TrayLabelsExceptions.
                    case LookupNameEnum.InstrumentSet:
                        // GetSetting is called afresh for each key, and each block reads and
                        // writes only its own setting. Reordering the seven blocks inside a case
                        // would not change the result.
                        setting = GetSetting(Common.Enums.SettingEnum.InstrumentLabels);
                        // Comparing before writing keeps IsChanged limited to real differences.
                        // For example, with NumberValue 2 and ChecklistQty 2 nothing happens, but
                        // with ChecklistQty 3 the setting takes 3 and is flagged.
                        if (setting.NumberValue != defaultPrint.ChecklistQty)
                        {
                            // The nullable quantity converts to a nullable double as it is, so a
                            // cleared quantity becomes a null setting value, not 0. For example, a
                            // quantity of 3 stores 3.0, and an empty quantity stores null and
                            // marks the setting changed.
                            setting.NumberValue = defaultPrint.ChecklistQty;
                            // The flag is only ever set in this method, never cleared. A setting
                            // flagged here stays flagged even if a later row for the same type
                            // writes its first value back.
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.TrayLabel);
                        if (setting.NumberValue != defaultPrint.MainLabelQty)
                        {
                            setting.NumberValue = defaultPrint.MainLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.InstrumentOnSideOfTray);
                        if (setting.NumberValue != defaultPrint.SecondaryLabelQty)
                        {
                            setting.NumberValue = defaultPrint.SecondaryLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.HeavyTrayLabels);
                        if (setting.NumberValue != defaultPrint.HeavyLabelQty)
                        {
                            setting.NumberValue = defaultPrint.HeavyLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.PriorityTrayAndSideOfTray);
                        if (setting.NumberValue != defaultPrint.PriorityLabelQty)
                        {
                            setting.NumberValue = defaultPrint.PriorityLabelQty;
                            setting.IsChanged = true;
                        }
                        // The missing-label quantity of instrument sets lands on an exceptions
                        // key. Patient prep and basket also use exceptions keys, while the
                        // variable tray, single instrument and container groups use keys ending in
                        // MissingLabel.
                        setting = GetSetting(Common.Enums.SettingEnum.TrayLabelsExceptions);
                        if (setting.NumberValue != defaultPrint.MissingLabelQty)
                        {
                            setting.NumberValue = defaultPrint.MissingLabelQty;
                            setting.IsChanged = true;
                        }
                        // FreeFormatLabelQty is the last of the seven fields. The break that
                        // follows ends this row, so a row never feeds more than one group.
                        setting = GetSetting(Common.Enums.SettingEnum.FreeformatCartLabel);
                        if (setting.NumberValue != defaultPrint.FreeFormatLabelQty)
                        {
                            setting.NumberValue = defaultPrint.FreeFormatLabelQty;
                            setting.IsChanged = true;
                        }
                        break;
                    // Patient prep rows go to PatientPrep-prefixed keys, but the pairing is not
                    // name for name. The checklist quantity lands on PatientPrepIndictor, the main
                    // label on PatientPrepPatientLabel and the secondary label on
                    // PatientPrepCartLabel.
                    case LookupNameEnum.PatientPrep:
                        // This case follows the same seven-step compare-then-flag pattern as the
                        // instrument set case, with only the keys changed. A new quantity field
                        // has to be added to every case to take effect for all item types.
                        setting = GetSetting(Common.Enums.SettingEnum.PatientPrepIndictor);
                        if (setting.NumberValue != defaultPrint.ChecklistQty)
                        {
                            setting.NumberValue = defaultPrint.ChecklistQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.PatientPrepPatientLabel);
                        if (setting.NumberValue != defaultPrint.MainLabelQty)
                        {
                            setting.NumberValue = defaultPrint.MainLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.PatientPrepCartLabel);
                        if (setting.NumberValue != defaultPrint.SecondaryLabelQty)
                        {
                            setting.NumberValue = defaultPrint.SecondaryLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.PatientPrepHeavyLabels);
                        if (setting.NumberValue != defaultPrint.HeavyLabelQty)
                        {
                            setting.NumberValue = defaultPrint.HeavyLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.PatientPrepPriorityLabels);
                        if (setting.NumberValue != defaultPrint.PriorityLabelQty)
                        {
                            setting.NumberValue = defaultPrint.PriorityLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.PatientPrepLabelExceptions);
                        if (setting.NumberValue != defaultPrint.MissingLabelQty)
                        {
                            setting.NumberValue = defaultPrint.MissingLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.PatientPrepFreeFormatLabel);
                        if (setting.NumberValue != defaultPrint.FreeFormatLabelQty)
                        {
                            setting.NumberValue = defaultPrint.FreeFormatLabelQty;
                            setting.IsChanged = true;
                        }
                        break;
                    // Basket rows use Basket-prefixed keys. ChecklistQty goes to BasketIndicator
                    // and MissingLabelQty to BasketExceptionsLabel, while the other five fields
                    // map by their plain names.
                    case LookupNameEnum.Basket:
                        setting = GetSetting(Common.Enums.SettingEnum.BasketIndicator);
                        if (setting.NumberValue != defaultPrint.ChecklistQty)
                        {
                            setting.NumberValue = defaultPrint.ChecklistQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.BasketMainLabel);
                        if (setting.NumberValue != defaultPrint.MainLabelQty)
                        {
                            setting.NumberValue = defaultPrint.MainLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.BasketSecondaryLabel);
                        if (setting.NumberValue != defaultPrint.SecondaryLabelQty)
                        {
                            setting.NumberValue = defaultPrint.SecondaryLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.BasketHeavyLabel);
                        if (setting.NumberValue != defaultPrint.HeavyLabelQty)
                        {
                            setting.NumberValue = defaultPrint.HeavyLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.BasketPriorityLabel);
                        if (setting.NumberValue != defaultPrint.PriorityLabelQty)
                        {
                            setting.NumberValue = defaultPrint.PriorityLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.BasketExceptionsLabel);
                        // The exceptions key takes the missing-label quantity, as in the two
                        // groups above. Unlike those groups, its key name differs from the row
                        // field name.
                        if (setting.NumberValue != defaultPrint.MissingLabelQty)
                        {
                            setting.NumberValue = defaultPrint.MissingLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.BasketFreeformatLabel);
                        if (setting.NumberValue != defaultPrint.FreeFormatLabelQty)
                        {
                            setting.NumberValue = defaultPrint.FreeFormatLabelQty;
                            setting.IsChanged = true;
                        }
                        break;
                    // Variable tray rows use one key per field, named Indicator, MainLabel,
                    // SecondaryLabel, HeavyLabel, PriorityLabel, MissingLabel and FreeformatLabel
                    // after the VariableTray prefix.
                    case LookupNameEnum.VariableTray:
                        setting = GetSetting(Common.Enums.SettingEnum.VariableTrayIndicator);
                        if (setting.NumberValue != defaultPrint.ChecklistQty)
                        {
                            setting.NumberValue = defaultPrint.ChecklistQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.VariableTrayMainLabel);
                        if (setting.NumberValue != defaultPrint.MainLabelQty)
                        {
                            setting.NumberValue = defaultPrint.MainLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.VariableTraySecondaryLabel);
                        if (setting.NumberValue != defaultPrint.SecondaryLabelQty)
                        {
                            setting.NumberValue = defaultPrint.SecondaryLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.VariableTrayHeavyLabel);
                        if (setting.NumberValue != defaultPrint.HeavyLabelQty)
                        {
                            setting.NumberValue = defaultPrint.HeavyLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.VariableTrayPriorityLabel);
                        if (setting.NumberValue != defaultPrint.PriorityLabelQty)
                        {
                            setting.NumberValue = defaultPrint.PriorityLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.VariableTrayMissingLabel);
                        if (setting.NumberValue != defaultPrint.MissingLabelQty)
                        {
                            setting.NumberValue = defaultPrint.MissingLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.VariableTrayFreeformatLabel);
                        if (setting.NumberValue != defaultPrint.FreeFormatLabelQty)
                        {
                            setting.NumberValue = defaultPrint.FreeFormatLabelQty;
                            setting.IsChanged = true;
                        }
                        break;
                    // Single instrument rows follow the same suffix scheme as variable trays,
                    // under a SingleInstrument prefix. A quantity of 0 in any field compares and
                    // stores like any other number.
                    case LookupNameEnum.SingleInstrument:
                        setting = GetSetting(Common.Enums.SettingEnum.SingleInstrumentIndicator);
                        if (setting.NumberValue != defaultPrint.ChecklistQty)
                        {
                            setting.NumberValue = defaultPrint.ChecklistQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.SingleInstrumentMainLabel);
                        if (setting.NumberValue != defaultPrint.MainLabelQty)
                        {
                            setting.NumberValue = defaultPrint.MainLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.SingleInstrumentSecondaryLabel);
                        if (setting.NumberValue != defaultPrint.SecondaryLabelQty)
                        {
                            setting.NumberValue = defaultPrint.SecondaryLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.SingleInstrumentHeavyLabel);
                        if (setting.NumberValue != defaultPrint.HeavyLabelQty)
                        {
                            setting.NumberValue = defaultPrint.HeavyLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.SingleInstrumentPriorityLabel);
                        if (setting.NumberValue != defaultPrint.PriorityLabelQty)
                        {
                            setting.NumberValue = defaultPrint.PriorityLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.SingleInstrumentMissingLabel);
                        if (setting.NumberValue != defaultPrint.MissingLabelQty)
                        {
                            setting.NumberValue = defaultPrint.MissingLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.SingleInstrumentFreeformatLabel);
                        if (setting.NumberValue != defaultPrint.FreeFormatLabelQty)
                        {
                            setting.NumberValue = defaultPrint.FreeFormatLabelQty;
                            setting.IsChanged = true;
                        }
                        break;
                    // Container rows use the same suffix scheme again, under a Container prefix.
                    // This is the last item type that has a settings group.
                    case LookupNameEnum.Container:
                        setting = GetSetting(Common.Enums.SettingEnum.ContainerIndicator);
                        if (setting.NumberValue != defaultPrint.ChecklistQty)
                        {
                            setting.NumberValue = defaultPrint.ChecklistQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.ContainerMainLabel);
                        if (setting.NumberValue != defaultPrint.MainLabelQty)
                        {
                            setting.NumberValue = defaultPrint.MainLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.ContainerSecondaryLabel);
                        if (setting.NumberValue != defaultPrint.SecondaryLabelQty)
                        {
                            setting.NumberValue = defaultPrint.SecondaryLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.ContainerHeavyLabel);
                        if (setting.NumberValue != defaultPrint.HeavyLabelQty)
                        {
                            setting.NumberValue = defaultPrint.HeavyLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.ContainerPriorityLabel);
                        if (setting.NumberValue != defaultPrint.PriorityLabelQty)
                        {
                            setting.NumberValue = defaultPrint.PriorityLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.ContainerMissingLabel);
                        if (setting.NumberValue != defaultPrint.MissingLabelQty)
                        {
                            setting.NumberValue = defaultPrint.MissingLabelQty;
                            setting.IsChanged = true;
                        }
                        setting = GetSetting(Common.Enums.SettingEnum.ContainerFreeformatLabel);
                        if (setting.NumberValue != defaultPrint.FreeFormatLabelQty)
                        {
                            setting.NumberValue = defaultPrint.FreeFormatLabelQty;
                            setting.IsChanged = true;
                        }
                        break;
                    // Reached for every ItemType outside the six cases above. Such a row changes
                    // no setting and raises no flag, and the loop moves on to the next row.
                    default:
                        break;
                }
            }
        }
    }
}
