/*
 * Holds the nested view models used by the print-settings editor. SettingsViewModel exposes
 * bindable checklist, label-count, barcode, form and decon-certificate options, and writes edited
 * values back into SettingDTO records through compare-then-assign helpers that set IsChanged only
 * on a real difference. Its equality rests on the model's Id. StockDisplayViewModel pairs a
 * description with a StockCodeDisplayEnum for list items. DefaultPrintViewModel holds one item
 * type's nullable print quantities. In every property setter the value is compared first, so
 * PropertyChanged is raised only when the stored value actually changes.
 */
using System;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using System.Windows.Controls;

using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Common;

using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Windows;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    public partial class PrintSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IPrintSettingsEditViewModel
    {
        #region Settings VM
        public sealed partial class SettingsViewModel : NotificationObject
        {
            /// <summary>
            /// Assigning the value already held does nothing, so bindings are not refreshed and no
            /// change handlers run for a no-op write.
            /// </summary>
            public bool ChecklistSignature43DateRequired
            {
                get
                {
                    return _checklistSignature43DateRequired;
                }
                set
                {
                    if (_checklistSignature43DateRequired != value)
                    {
                        _checklistSignature43DateRequired = value;
                        RaisePropertyChanged(() => ChecklistSignature43DateRequired);
                    }
                }
            }

            /// <summary>
            /// Stored and notified on its own; nothing here ties it to
            /// ChecklistSignature43DateRequired, so both flags may be true or false in any
            /// combination.
            /// </summary>
            public bool ChecklistSignature43Autocomplete
            {
                get
                {
                    return _checklistSignature43Autocomplete;
                }
                set
                {
                    if (_checklistSignature43Autocomplete != value)
                    {
                        _checklistSignature43Autocomplete = value;
                        RaisePropertyChanged(() => ChecklistSignature43Autocomplete);
                    }
                }
            }

            /// <summary>
            /// There is no range check, so zero or a negative count is stored and notified exactly
            /// as given.
            /// </summary>
            public int ChecklistDefaultPrints
            {
                get
                {
                    return _checklistDefaultPrints;
                }
                set
                {
                    if (_checklistDefaultPrints != value)
                    {
                        _checklistDefaultPrints = value;
                        RaisePropertyChanged(() => ChecklistDefaultPrints);
                    }
                }
            }

            public int MainLabelDefaultPrints
            {
                get
                {
                    return _mainLabelDefaultPrints;
                }
                set
                {
                    if (_mainLabelDefaultPrints != value)
                    {
                        _mainLabelDefaultPrints = value;
                        RaisePropertyChanged(() => MainLabelDefaultPrints);
                    }
                }
            }

            public int SecondaryLabelDefaultPrints
            {
                get
                {
                    return _secondaryLabelDefaultPrints;
                }
                set
                {
                    if (_secondaryLabelDefaultPrints != value)
                    {
                        _secondaryLabelDefaultPrints = value;
                        RaisePropertyChanged(() => SecondaryLabelDefaultPrints);
                    }
                }
            }

            public int HeavyLabelDefaultPrints
            {
                get
                {
                    return _heavyLabelDefaultPrints;
                }
                set
                {
                    if (_heavyLabelDefaultPrints != value)
                    {
                        _heavyLabelDefaultPrints = value;
                        RaisePropertyChanged(() => HeavyLabelDefaultPrints);
                    }
                }
            }

            public int PriorityLabelDefaultPrints
            {
                get
                {
                    return _priorityLabelDefaultPrints;
                }
                set
                {
                    if (_priorityLabelDefaultPrints != value)
                    {
                        _priorityLabelDefaultPrints = value;
                        RaisePropertyChanged(() => PriorityLabelDefaultPrints);
                    }
                }
            }

            public int MissingItemLabelDefaultPrints
            {
                get
                {
                    return _missingItemLabelDefaultPrints;
                }
                set
                {
                    if (_missingItemLabelDefaultPrints != value)
                    {
                        _missingItemLabelDefaultPrints = value;
                        RaisePropertyChanged(() => MissingItemLabelDefaultPrints);
                    }
                }
            }

            public int FreeFormatLabelDefaultPrints
            {
                get
                {
                    return _freeFormatLabelDefaultPrints;
                }
                set
                {
                    if (_freeFormatLabelDefaultPrints != value)
                    {
                        _freeFormatLabelDefaultPrints = value;
                        RaisePropertyChanged(() => FreeFormatLabelDefaultPrints);
                    }
                }
            }

            /// <summary>
            /// A plain flag; only a change from true to false or back raises PropertyChanged.
            /// </summary>
            public bool TodayReportOver24HourPeriod
            {
                get
                {
                    return _todayReportOver24HourPeriod;
                }
                set
                {
                    if (_todayReportOver24HourPeriod != value)
                    {
                        _todayReportOver24HourPeriod = value;
                        RaisePropertyChanged(() => TodayReportOver24HourPeriod);
                    }
                }
            }

            /// <summary>
            /// Turns a stored setting string into the pair of barcode flags, leaving exactly one of
            /// them true. Enum.Parse here is case-sensitive and throws ArgumentException for a name
            /// that is not a member ("linear" or "") and ArgumentNullException for null. A numeric
            /// string parses even when undefined: "5" becomes value 5, which is not Linear, so it
            /// falls to the default branch and selects 2D.
            /// </summary>
            private void SetBarcodeSetting(string type)
            {
                switch ((BarcodeTypeEnum)Enum.Parse(typeof(BarcodeTypeEnum), type))
                {
                    // Linear is the only value that clears the 2D flag.
                    case BarcodeTypeEnum.Linear:
                        Is2DBarcode = false;
                        IsLinearBarcode = true;
                        break;
                    // Qr shares the default branch, so any parsed value other than Linear ends up
                    // as a 2D barcode.
                    case BarcodeTypeEnum.Qr:
                    default:
                        Is2DBarcode = true;
                        IsLinearBarcode = false;
                        break;
                }
            }

            /// <summary>
            /// Performs the reverse of SetBarcodeSetting, writing the flag state back into the
            /// setting as an enum name. It reads the backing fields directly, not the properties.
            /// The 2D flag is tested first, so if both flags were true, Qr would be written.
            /// </summary>
            private void UpdateBarcodeSetting(SettingDTO setting)
            {
                if (_is2DBarcode)
                {
                    // The name is compared before assigning, so an unedited barcode type leaves
                    // IsChanged untouched. For example, TextValue "Qr" with the 2D flag set causes
                    // no write.
                    if (setting.TextValue != BarcodeTypeEnum.Qr.ToString())
                    {
                        setting.TextValue = BarcodeTypeEnum.Qr.ToString();
                        setting.IsChanged = true;
                    }
                }
                else if (_isLinearBarcode)
                {
                    // The same compare-then-assign as the 2D branch. A stored "Qr" with the linear
                    // flag set becomes "Linear" and is marked changed.
                    if (setting.TextValue != BarcodeTypeEnum.Linear.ToString())
                    {
                        setting.TextValue = BarcodeTypeEnum.Linear.ToString();
                        setting.IsChanged = true;
                    }
                }
                else
                {
                    // Reached only when both flags are false. This happens, for example, when
                    // neither SetBarcodeSetting nor a flag setter has run before the update.
                    throw new SystemException("Barcode not set");
                }
            }

            public string FormName
            {
                get
                {
                    return _formName;
                }
                set
                {
                    // String != is ordinal and case-sensitive, so "Form" to "form" counts as a
                    // change, as does null to "".
                    if (_formName != value)
                    {
                        _formName = value;
                        RaisePropertyChanged(() => FormName);
                    }
                }
            }

            public string Revision
            {
                get
                {
                    return _revision;
                }
                set
                {
                    if (_revision != value)
                    {
                        _revision = value;
                        RaisePropertyChanged(() => Revision);
                    }
                }
            }

            public string ConformComment
            {
                get
                {
                    return _conformComment;
                }
                set
                {
                    if (_conformComment != value)
                    {
                        _conformComment = value;
                        RaisePropertyChanged(() => ConformComment);
                    }
                }
            }

            /// <summary>
            /// A bool flag with the same guarded notification as the checklist flags.
            /// </summary>
            public bool DeconCertDetailsOffsite
            {
                get
                {
                    return _deconCertDetailsOffsite;
                }
                set
                {
                    if (_deconCertDetailsOffsite != value)
                    {
                        _deconCertDetailsOffsite = value;
                        RaisePropertyChanged(() => DeconCertDetailsOffsite);
                    }
                }
            }

            public bool DeconCertShowOperatorName
            {
                get
                {
                    return _deconCertShowOperatorName;
                }
                set
                {
                    if (_deconCertShowOperatorName != value)
                    {
                        _deconCertShowOperatorName = value;
                        RaisePropertyChanged(() => DeconCertShowOperatorName);
                    }
                }
            }


            /// <summary>
            /// Read-only here. Equals and GetHashCode both read this model's Id, so two view models
            /// over models with the same Id count as the same item.
            /// </summary>
            public SiteSettingsUpdateDTO Model
            {
                get
                {
                    return _model;
                }
            }

            #region CheckValues and Controls

            /// <summary>
            /// Copies a number into the setting only when it differs and then flags the setting as
            /// changed. With NumberValue 3 and value 3, nothing happens; with value 4, NumberValue
            /// becomes 4 and IsChanged becomes true. None of these helpers ever sets IsChanged back
            /// to false, so a flag raised earlier survives a later no-op check. The comparison is
            /// exact double equality.
            /// </summary>
            private void CheckNumeric(SettingDTO setting, double value)
            {
                if (setting.NumberValue != value)
                {
                    setting.NumberValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// The text comparison is ordinal: "abc" against "ABC" marks the setting changed, and
            /// so does null against "".
            /// </summary>
            private void CheckString(SettingDTO setting, string value)
            {
                if (setting.TextValue != value)
                {
                    setting.TextValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// Only a differing boolean marks the setting changed. Writing the value it already
            /// holds leaves IsChanged as it was.
            /// </summary>
            private void CheckBool(SettingDTO setting, bool value)
            {
                if (setting.BooleanValue != value)
                {
                    setting.BooleanValue = value;
                    setting.IsChanged = true;
                }
            }

            /// <summary>
            /// DateTime equality compares ticks alone, so two values at the same tick but with
            /// different Kind count as equal and are not written.
            /// </summary>
            private void CheckDate(SettingDTO setting, DateTime value)
            {
                if (setting.DateValue != value)
                {
                    setting.DateValue = value;
                    setting.IsChanged = true;
                }
            }

            #endregion

            #region Equality Operators

            /// <summary>
            /// Identity is by model Id only. Two view models with different edited values but the
            /// same Id are equal. Null or any other type gives false.
            /// </summary>
            public override bool Equals(object obj)
            {
                var vm = obj as SettingsViewModel;

                if (vm != null)
                {
                    return _model.Id.Equals(vm._model.Id);
                }

                return false;
            }

            /// <summary>
            /// Kept consistent with Equals by hashing the same Id, so the Id must not change while
            /// an instance sits in a hash-based collection.
            /// </summary>
            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }
            #endregion
        }
        #endregion

        #region Stock Display ViewModel
        /// <summary>
        /// A list item for choosing how stock codes are displayed: a caption shown to the user
        /// paired with the enum value it stands for.
        /// </summary>
        public class StockDisplayViewModel : ViewModel
        {
            private string _stockCodeDisplayDescription;

            private StockCodeDisplayEnum _stockCodeDisplayEnum;

            /// <summary>
            /// Fills the backing fields directly, so building an item raises no PropertyChanged.
            /// </summary>
            public StockDisplayViewModel(string description, StockCodeDisplayEnum displayEnum)
            {
                _stockCodeDisplayDescription = description;
                _stockCodeDisplayEnum = displayEnum;
            }

            /// <summary>
            /// Editable after construction, with a guarded change notification like the other
            /// properties.
            /// </summary>
            public string DisplayDescription
            {
                get
                {
                    return _stockCodeDisplayDescription;
                }

                set
                {
                    if (_stockCodeDisplayDescription != value)
                    {
                        _stockCodeDisplayDescription = value;
                        RaisePropertyChanged(() => DisplayDescription);
                    }
                }
            }
            /// <summary>
            /// The value the item represents; a selection can be mapped back to the enum through
            /// this property.
            /// </summary>
            public StockCodeDisplayEnum DisplayEnum
            {
                get
                {
                    return _stockCodeDisplayEnum;
                }

                set
                {
                    if (_stockCodeDisplayEnum != value)
                    {
                        _stockCodeDisplayEnum = value;
                        RaisePropertyChanged(() => DisplayEnum);
                    }
                }
            }

        }
        #endregion

        #region Default Print ViewModel
        /// <summary>
        /// One row of default print quantities for a single item type. Each quantity is a nullable
        /// int, so null, meaning no value given, stays distinct from zero.
        /// </summary>
        public class DefaultPrintViewModel : NotificationObject
        {
            private LookupNameEnum _itemType;

            private string _itemTypeName;

            private int? _checklistQty;
            private int? _mainLabelQty;
            private int? _secondaryLabelQty;
            private int? _heavyLabelQty;
            private int? _priorityLabelQty;
            private int? _missingLabelQty;
            private int? _freeFormatLabelQty;

            /// <summary>
            /// A MEF property import. It is filled only when a composition container satisfies this
            /// instance; an object built with new alone keeps it null.
            /// </summary>
            [Import]
            protected IEventAggregator EventAggregator
            {
                get;
                set;
            }

            /// <summary>
            /// Nine positional arguments, seven of them int?. Passing two quantities in swapped
            /// order still compiles, so call sites must follow this exact order: checklist, main,
            /// secondary, heavy, priority, missing, free format.
            /// </summary>
            public DefaultPrintViewModel(string itemTypeName, LookupNameEnum itemType, int? checklistQty, int? mainLabelQty, int? secondaryLabelQty, int? heavyLabelQty, int? priorityLabelQty, int? missingLabelQty, int? freeFormatLabelQty)
            {
                _itemTypeName = itemTypeName;
                _itemType = itemType;
                _checklistQty = checklistQty;
                _mainLabelQty = mainLabelQty;
                _secondaryLabelQty = secondaryLabelQty;
                _heavyLabelQty = heavyLabelQty;
                _priorityLabelQty = priorityLabelQty;
                _missingLabelQty = missingLabelQty;
                _freeFormatLabelQty = freeFormatLabelQty;
            }

            /// <summary>
            /// Identifies which item type the quantities on this row belong to.
            /// </summary>
            public LookupNameEnum ItemType
            {
                get
                {
                    return _itemType;
                }

                set
                {
                    if (_itemType != value)
                    {
                        _itemType = value;
                        RaisePropertyChanged(() => ItemType);
                    }
                }
            }

            /// <summary>
            /// The display name for the row, stored apart from ItemType and not derived from it
            /// here.
            /// </summary>
            public string ItemTypeName
            {
                get
                {
                    return _itemTypeName;
                }

                set
                {
                    if (_itemTypeName != value)
                    {
                        _itemTypeName = value;
                        RaisePropertyChanged(() => ItemTypeName);
                    }
                }
            }

            /// <summary>
            /// Lifted != on int? treats null and null as equal but null and 0 as different.
            /// Clearing a quantity from 0 to null therefore raises PropertyChanged.
            /// </summary>
            public int? ChecklistQty
            {
                get
                {
                    return _checklistQty;
                }
                set
                {
                    if (_checklistQty != value)
                    {
                        _checklistQty = value;
                        RaisePropertyChanged(() => ChecklistQty);
                    }
                }
            }

            /// <summary>
            /// Same nullable guard as ChecklistQty: 2 to null or null to 2 notifies, but null to
            /// null does not.
            /// </summary>
            public int? MainLabelQty
            {
                get
                {
                    return _mainLabelQty;
                }

                set
                {
                    if (_mainLabelQty != value)
                    {
                        _mainLabelQty = value;
                        RaisePropertyChanged(() => MainLabelQty);
                    }
                }
            }

            public int? SecondaryLabelQty
            {
                get
                {
                    return _secondaryLabelQty;
                }

                set
                {
                    if (_secondaryLabelQty != value)
                    {
                        _secondaryLabelQty = value;
                        RaisePropertyChanged(() => SecondaryLabelQty);
                    }
                }
            }

            public int? HeavyLabelQty
            {
                get
                {
                    return _heavyLabelQty;
                }

                set
                {
                    if (_heavyLabelQty != value)
                    {
                        _heavyLabelQty = value;
                        RaisePropertyChanged(() => HeavyLabelQty);
                    }
                }
            }

            public int? PriorityLabelQty
            {
                get
                {
                    return _priorityLabelQty;
                }

                set
                {
                    if (_priorityLabelQty != value)
                    {
                        _priorityLabelQty = value;
                        RaisePropertyChanged(() => PriorityLabelQty);
                    }
                }
            }

            /// <summary>
            /// Stored in _missingLabelQty; the constructor fills it from the missingLabelQty
            /// argument.
            /// </summary>
            public int? MissingLabelQty
            {
                get
                {
                    return _missingLabelQty;
                }

                set
                {
                    if (_missingLabelQty != value)
                    {
                        _missingLabelQty = value;
                        RaisePropertyChanged(() => MissingLabelQty);
                    }
                }
            }

            /// <summary>
            /// The last of the seven quantities; it follows the same null-aware comparison as the
            /// others.
            /// </summary>
            public int? FreeFormatLabelQty
            {
                get
                {
                    return _freeFormatLabelQty;
                }

                set
                {
                    if (_freeFormatLabelQty != value)
                    {
                        _freeFormatLabelQty = value;
                        RaisePropertyChanged(() => FreeFormatLabelQty);
                    }
                }
            }
        }
        #endregion
    }
}
