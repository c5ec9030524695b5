/*
 * Fills in default print-copy counts for a new inventory pack, gives indexed access to the pack's
 * comments, and exposes the lookup lists the edit form binds to. SetPackPrintCopies runs only when
 * a record is being added. For each of seven label kinds it reads numbers through _settingsService
 * and writes the matching NoOf... count property, unless that kind's UseLookups setting is true.
 * The comment helpers all go through GetComment, which finds an entry in Model.Comments by its
 * Index and adds one when none exists, so reads as well as writes can grow that collection. The
 * list properties store a collection and raise change notification only when a different instance
 * is assigned.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;
using System.Windows;
using SyvaVan.Common;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using System.Linq.Expressions;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Common.Validation;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public sealed partial class AddEditInventoryViewModel : AddEditRecordViewModel<PackFullDTO>, IAddEditInventoryViewModel, IPackItemTypeDependent
    {
        #region [ Private methods ]

        /// <summary>
        /// Sets the starting count for each print kind in turn: checklists, main, secondary, heavy,
        /// priority, missing-items and free-format labels. Every block has the same shape: a
        /// settings gate, a fixed value for new limited-use or implant items, and otherwise a
        /// setting picked by InstrumentBaseType with a fallback to the kind's general default.
        /// </summary>
        private void SetPackPrintCopies()
        {
            // Only a new record gets defaults; when IsEditing is true every count is left as it
            // is.
            if (!base.IsEditing)
            {
                // When UseLookupsCheckListLabels is true this block is skipped and NoOfCheckLists
                // keeps its current value; each later block is gated the same way by its own
                // UseLookups setting.
                if (!_settingsService.GetBooleanSetting(SettingEnum.UseLookupsCheckListLabels))
                {
                    // New limited-use and implant items get fixed counts that read no settings:
                    // zero checklists here, exactly one main label below, and zero for every other
                    // kind.
                    if (IsNewLimitedUseItem || IsImplantItem)
                    {
                        NoOfCheckLists = 0;
                    }
                    else
                    {
                        // Starting from the general default means this is the setting used when no
                        // base type is set or when the base type matches none of the six cases.
                        SettingEnum setting = SettingEnum.NoOfCheckListsDefault;

                        if (InstrumentBaseType != null && InstrumentBaseType.HasValue)
                        {
                            // A base type outside these six cases leaves setting at the general
                            // default, so the read below falls back to the same setting it first
                            // tried.
                            switch (InstrumentBaseType)
                            {
                                case LookupNameEnum.TraysSets: setting = SettingEnum.NoOfCheckListsDefaultTraysSets; break;
                                case LookupNameEnum.Instrument: setting = SettingEnum.NoOfCheckListsDefaultInstruments; break;
                                case LookupNameEnum.Linen: setting = SettingEnum.NoOfCheckListsDefaultLinen; break;
                                case LookupNameEnum.ImplantItems: setting = SettingEnum.NoOfCheckListsDefaultImplants; break;
                                case LookupNameEnum.LimitedUseItems: setting = SettingEnum.NoOfCheckListsDefaultLimitedUseItems; break;
                                case LookupNameEnum.Equipment: setting = SettingEnum.NoOfCheckListsDefaultEquipment; break;
                            }

                            // A type-specific setting may be unset; GetNullableNumberSetting then
                            // yields null and the general default is read instead. Example: with
                            // Linen as base type, NoOfCheckListsDefaultLinen unset and
                            // NoOfCheckListsDefault at 2, NoOfCheckLists becomes 2.
                            NoOfCheckLists = (int)(_settingsService.GetNullableNumberSetting(setting) ?? _settingsService.GetNumberSetting(SettingEnum.NoOfCheckListsDefault));
                        }
                        else
                        {
                            // With no base type the general default is read directly through
                            // GetNumberSetting, with no nullable step.
                            NoOfCheckLists = (int)_settingsService.GetNumberSetting(setting);
                        }
                    }
                }

                if (!_settingsService.GetBooleanSetting(SettingEnum.UseLookupsMainLabels))
                {
                    // Main labels are the one kind where these items get a copy: 1 rather than 0.
                    if (IsNewLimitedUseItem || IsImplantItem)
                    {
                        NoOfMainLabels = 1;
                    }
                    else
                    {
                        SettingEnum setting = SettingEnum.NoOfMainLabelsDefault;

                        // Same type-specific choice and fallback as the checklist block, using the
                        // main-label settings.
                        if (InstrumentBaseType != null && InstrumentBaseType.HasValue)
                        {
                            switch (InstrumentBaseType)
                            {
                                case LookupNameEnum.TraysSets: setting = SettingEnum.NoOfMainLabelsDefaultTraysSets; break;
                                case LookupNameEnum.Instrument: setting = SettingEnum.NoOfMainLabelsDefaultInstruments; break;
                                case LookupNameEnum.Linen: setting = SettingEnum.NoOfMainLabelsDefaultLinen; break;
                                case LookupNameEnum.ImplantItems: setting = SettingEnum.NoOfMainLabelsDefaultImplants; break;
                                case LookupNameEnum.LimitedUseItems: setting = SettingEnum.NoOfMainLabelsDefaultLimitedUseItems; break;
                                case LookupNameEnum.Equipment: setting = SettingEnum.NoOfMainLabelsDefaultEquipment; break;
                            }

                            // Example: Equipment as base type with NoOfMainLabelsDefaultEquipment
                            // set to 3 gives NoOfMainLabels = 3, whatever the general main-label
                            // default is.
                            NoOfMainLabels = (int)(_settingsService.GetNullableNumberSetting(setting) ?? _settingsService.GetNumberSetting(SettingEnum.NoOfMainLabelsDefault));
                        }
                        else
                        {
                            NoOfMainLabels = (int)_settingsService.GetNumberSetting(setting);
                        }
                    }
                }

                if (!_settingsService.GetBooleanSetting(SettingEnum.UseLookupsSecondaryLabels))
                {
                    if (IsNewLimitedUseItem || IsImplantItem)
                    {
                        NoOfSecondaryLabels = 0;
                    }
                    else
                    {
                        SettingEnum setting = SettingEnum.NoOfSecondaryLabelsDefault;

                        // Same lookup pattern, with the secondary-label settings.
                        if (InstrumentBaseType != null && InstrumentBaseType.HasValue)
                        {
                            switch (InstrumentBaseType)
                            {
                                case LookupNameEnum.TraysSets: setting = SettingEnum.NoOfSecondaryLabelsDefaultTraysSets; break;
                                case LookupNameEnum.Instrument: setting = SettingEnum.NoOfSecondaryLabelsDefaultInstruments; break;
                                case LookupNameEnum.Linen: setting = SettingEnum.NoOfSecondaryLabelsDefaultLinen; break;
                                case LookupNameEnum.ImplantItems: setting = SettingEnum.NoOfSecondaryLabelsDefaultImplants; break;
                                case LookupNameEnum.LimitedUseItems: setting = SettingEnum.NoOfSecondaryLabelsDefaultLimitedUseItems; break;
                                case LookupNameEnum.Equipment: setting = SettingEnum.NoOfSecondaryLabelsDefaultEquipment; break;
                            }

                            NoOfSecondaryLabels = (int)(_settingsService.GetNullableNumberSetting(setting) ?? _settingsService.GetNumberSetting(SettingEnum.NoOfSecondaryLabelsDefault));
                        }
                        else
                        {
                            NoOfSecondaryLabels = (int)_settingsService.GetNumberSetting(setting);
                        }
                    }
                }
                
                if (!_settingsService.GetBooleanSetting(SettingEnum.UseLookupsHeavyLabels))
                {
                    if (IsNewLimitedUseItem || IsImplantItem)
                    {
                        NoOfHeavyLabels = 0;
                    }
                    else
                    {
                        SettingEnum setting = SettingEnum.NoOfHeavyLabelsDefault;

                        // Same lookup pattern, with the heavy-label settings.
                        if (InstrumentBaseType != null && InstrumentBaseType.HasValue)
                        {
                            switch (InstrumentBaseType)
                            {
                                case LookupNameEnum.TraysSets: setting = SettingEnum.NoOfHeavyLabelsDefaultTraysSets; break;
                                case LookupNameEnum.Instrument: setting = SettingEnum.NoOfHeavyLabelsDefaultInstruments; break;
                                case LookupNameEnum.Linen: setting = SettingEnum.NoOfHeavyLabelsDefaultLinen; break;
                                case LookupNameEnum.ImplantItems: setting = SettingEnum.NoOfHeavyLabelsDefaultImplants; break;
                                case LookupNameEnum.LimitedUseItems: setting = SettingEnum.NoOfHeavyLabelsDefaultLimitedUseItems; break;
                                case LookupNameEnum.Equipment: setting = SettingEnum.NoOfHeavyLabelsDefaultEquipment; break;
                            }

                            NoOfHeavyLabels = (int)(_settingsService.GetNullableNumberSetting(setting) ?? _settingsService.GetNumberSetting(SettingEnum.NoOfHeavyLabelsDefault));
                        }
                        else
                        {
                            NoOfHeavyLabels = (int)_settingsService.GetNumberSetting(setting);
                        }
                    }
                }

                if (!_settingsService.GetBooleanSetting(SettingEnum.UseLookupsPriorityLabels))
                {
                    if (IsNewLimitedUseItem || IsImplantItem)
                    {
                        NoOfPriorityLabels = 0;
                    }
                    else
                    {
                        SettingEnum setting = SettingEnum.NoOfPriorityLabelsDefault;

                        // Same lookup pattern, with the priority-label settings.
                        if (InstrumentBaseType != null && InstrumentBaseType.HasValue)
                        {
                            switch (InstrumentBaseType)
                            {
                                case LookupNameEnum.TraysSets: setting = SettingEnum.NoOfPriorityLabelsDefaultTraysSets; break;
                                case LookupNameEnum.Instrument: setting = SettingEnum.NoOfPriorityLabelsDefaultInstruments; break;
                                case LookupNameEnum.Linen: setting = SettingEnum.NoOfPriorityLabelsDefaultLinen; break;
                                case LookupNameEnum.ImplantItems: setting = SettingEnum.NoOfPriorityLabelsDefaultImplants; break;
                                case LookupNameEnum.LimitedUseItems: setting = SettingEnum.NoOfPriorityLabelsDefaultLimitedUseItems; break;
                                case LookupNameEnum.Equipment: setting = SettingEnum.NoOfPriorityLabelsDefaultEquipment; break;
                            }

                            NoOfPriorityLabels = (int)(_settingsService.GetNullableNumberSetting(setting) ?? _settingsService.GetNumberSetting(SettingEnum.NoOfPriorityLabelsDefault));
                        }
                        else
                        {
                            NoOfPriorityLabels = (int)_settingsService.GetNumberSetting(setting);
                        }
                    }
                }

                if (!_settingsService.GetBooleanSetting(SettingEnum.UseLookupsMissingItemsLabels))
                {
                    if (IsNewLimitedUseItem || IsImplantItem)
                    {
                        NoOfMissingItemsLabels = 0;
                    }
                    else
                    {
                        SettingEnum setting = SettingEnum.NoOfMissingItemsLabelsDefault;

                        // Same lookup pattern, with the missing-items-label settings.
                        if (InstrumentBaseType != null && InstrumentBaseType.HasValue)
                        {
                            switch (InstrumentBaseType)
                            {
                                case LookupNameEnum.TraysSets: setting = SettingEnum.NoOfMissingItemsLabelsDefaultTraysSets; break;
                                case LookupNameEnum.Instrument: setting = SettingEnum.NoOfMissingItemsLabelsDefaultInstruments; break;
                                case LookupNameEnum.Linen: setting = SettingEnum.NoOfMissingItemsLabelsDefaultLinen; break;
                                case LookupNameEnum.ImplantItems: setting = SettingEnum.NoOfMissingItemsLabelsDefaultImplants; break;
                                case LookupNameEnum.LimitedUseItems: setting = SettingEnum.NoOfMissingItemsLabelsDefaultLimitedUseItems; break;
                                case LookupNameEnum.Equipment: setting = SettingEnum.NoOfMissingItemsLabelsDefaultEquipment; break;
                            }

                            NoOfMissingItemsLabels = (int)(_settingsService.GetNullableNumberSetting(setting) ?? _settingsService.GetNumberSetting(SettingEnum.NoOfMissingItemsLabelsDefault));
                        }
                        else
                        {
                            NoOfMissingItemsLabels = (int)_settingsService.GetNumberSetting(setting);
                        }
                    }
                }

                if (!_settingsService.GetBooleanSetting(SettingEnum.UseLookupsFreeFormatLabels))
                {
                    if (IsNewLimitedUseItem || IsImplantItem)
                    {
                        NoOfFreeFormatLabels = 0;
                        // Returning here ends the whole method, which only works because
                        // free-format labels are handled last; a block added after this one would
                        // be skipped for new limited-use and implant items.
                        return;
                    }

                    SettingEnum setting = SettingEnum.NoOfFreeFormatLabelsDefault;

                    // Unlike the blocks above, there is no else around this part; the early return
                    // above plays that role.
                    if (InstrumentBaseType != null && InstrumentBaseType.HasValue)
                    {
                        switch (InstrumentBaseType)
                        {
                            case LookupNameEnum.TraysSets: setting = SettingEnum.NoOfFreeFormatLabelsDefaultTraysSets; break;
                            case LookupNameEnum.Instrument: setting = SettingEnum.NoOfFreeFormatLabelsDefaultInstruments; break;
                            case LookupNameEnum.Linen: setting = SettingEnum.NoOfFreeFormatLabelsDefaultLinen; break;
                            case LookupNameEnum.ImplantItems: setting = SettingEnum.NoOfFreeFormatLabelsDefaultImplants; break;
                            case LookupNameEnum.LimitedUseItems: setting = SettingEnum.NoOfFreeFormatLabelsDefaultLimitedUseItems; break;
                            case LookupNameEnum.Equipment: setting = SettingEnum.NoOfFreeFormatLabelsDefaultEquipment; break;
                        }

                        NoOfFreeFormatLabels = (int)(_settingsService.GetNullableNumberSetting(setting) ?? _settingsService.GetNumberSetting(SettingEnum.NoOfFreeFormatLabelsDefault));
                    }
                    else
                    {
                        NoOfFreeFormatLabels = (int)_settingsService.GetNumberSetting(setting);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the text of the comment stored under index. Because GetComment adds a missing
        /// entry, reading an empty slot still adds a comment to Model.Comments.
        /// </summary>
        private string GetCommentText(int index)
        {
            var comment = GetComment(index);
            return comment == null ? null : comment.Text;
        }

        /// <summary>
        /// Writes text into the comment under index, creating the entry if needed. It raises change
        /// notification for the property named by propertyExpression only when the text really
        /// changes, so assigning the same text twice notifies once.
        /// </summary>
        private void SetCommentText<T>(int index, string value, Expression<Func<T>> propertyExpression)
        {
            var comment = GetComment(index);

            if (comment.Text != value)
            {
                comment.Text = value;
                RaisePropertyChanged(propertyExpression);
            }
        }

        /// <summary>
        /// A slot with no stored comment reads as true, because GetComment creates new entries with
        /// IsLabel set. Example: GetCommentIsLabel(3) on a model with no index-3 comment adds {
        /// Index = 3, IsLabel = true, IsCheckList = true } and returns true.
        /// </summary>
        private bool GetCommentIsLabel(int index)
        {
            var comment = GetComment(index);
            return comment == null ? false : comment.IsLabel;
        }

        /// <summary>
        /// Stores the label flag on the comment under index and notifies only on a real change.
        /// Setting true on a fresh slot raises nothing, since new entries already start as true.
        /// </summary>
        private void SetCommentIsLabel<T>(int index, bool value, Expression<Func<T>> propertyExpression)
        {
            var comment = GetComment(index);

            if (comment.IsLabel != value)
            {
                comment.IsLabel = value;
                RaisePropertyChanged(propertyExpression);
            }
        }

        /// <summary>
        /// As with the label flag, a slot with no stored comment reads as true.
        /// </summary>
        private bool GetCommentIsCheckList(int index)
        {
            var comment = GetComment(index);
            return comment == null ? false : comment.IsCheckList;
        }

        /// <summary>
        /// Stores the checklist flag on the comment under index and notifies only when the value
        /// differs from what is stored.
        /// </summary>
        private void SetCommentIsCheckList<T>(int index, bool value, Expression<Func<T>> propertyExpression)
        {
            var comment = GetComment(index);

            if (comment.IsCheckList != value)
            {
                comment.IsCheckList = value;
                RaisePropertyChanged(propertyExpression);
            }
        }

        /// <summary>
        /// Finds a comment by its Index value, not by its position in the list, so indexes need not
        /// be contiguous; if several entries share an Index, the first in Model.Comments wins. A
        /// missing entry is created with both flags true and added, so callers always receive a
        /// non-null comment, and later lookups under that index find the same object.
        /// </summary>
        private PackCommentDTO GetComment(int index)
        {
            var comment = Model.Comments.FirstOrDefault(c => c.Index == index);

            if (comment == null)
            {
                comment = new PackCommentDTO() { Index = index, IsLabel = true, IsCheckList = true };
                Model.Comments.Add(comment);
            }

            return comment;
        }
        #endregion

        #region [ Public Properties ]

        /// <summary>
        /// Pack item types offered to the user. Unlike the other lists, assigning this one also
        /// updates the description stored on the model.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> PackItemTypes
        {
            get
            {
                return _packItemTypes;
            }
            set
            {
                // Compares references, so assigning the same collection again does nothing.
                // Changes to the collection's contents are announced by ObservableCollection
                // itself and never pass through this setter.
                if (_packItemTypes != value)
                {
                    _packItemTypes = value;
                    // Keeps Model.PackItemType's description in step with the newly assigned list.
                    // The new list must not be null. If it has no entry whose Id equals
                    // Model.PackItemTypeId, the description becomes null. Because this runs before the
                    // property change is raised, bindings see the updated description when they
                    // refresh.
                    Model.PackItemType = value.Where(v => v.Id == Model.PackItemTypeId).Select(v => v.Description).FirstOrDefault();
                    // Raised after the model is updated, so anything bound to both sees them
                    // agree.
                    RaisePropertyChanged(() => PackItemTypes);
                }
            }
        }

        /// <summary>
        /// Pack item types for instruments; a plain stored list that notifies on a new instance,
        /// like the lists that follow.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> InstrumentPackItemTypes
        {
            get
            {
                return _instrumentPackItemTypes;
            }
            set
            {
                if (_instrumentPackItemTypes != value)
                {
                    _instrumentPackItemTypes = value;
                    RaisePropertyChanged(() => InstrumentPackItemTypes);
                }
            }
        }

        /// <summary>
        /// Pack item types for limited-use items; same reference-based setter as the others.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> LimitedUsePackItemTypes
        {
            get
            {
                return _limitedUsePackItemTypes;
            }
            set
            {
                if (_limitedUsePackItemTypes != value)
                {
                    _limitedUsePackItemTypes = value;
                    RaisePropertyChanged(() => LimitedUsePackItemTypes);
                }
            }
        }

        /// <summary>
        /// Pack item types for implants; same reference-based setter.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> ImplantPackItemTypes
        {
            get
            {
                return _implantPackItemTypes;
            }
            set
            {
                if (_implantPackItemTypes != value)
                {
                    _implantPackItemTypes = value;
                    RaisePropertyChanged(() => ImplantPackItemTypes);
                }
            }
        }

        /// <summary>
        /// Specialities list; assigning it does not touch the model.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> PackSpecialities
        {
            get
            {
                return _packSpecialities;
            }
            set
            {
                if (_packSpecialities != value)
                {
                    _packSpecialities = value;
                    RaisePropertyChanged(() => PackSpecialities);
                }
            }
        }

        /// <summary>
        /// Groups list; setter stores the instance and notifies only on a new reference.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> PackGroups
        {
            get
            {
                return _packGroups;
            }
            set
            {
                if (_packGroups != value)
                {
                    _packGroups = value;
                    RaisePropertyChanged(() => PackGroups);
                }
            }
        }

        /// <summary>
        /// Transfer points are held as ForeignKeyItemWithCode rather than LookupHeaderDTO; the
        /// setter otherwise behaves like the others.
        /// </summary>
        public ObservableCollection<ForeignKeyItemWithCode> TransferPoints
        {
            get
            {
                return _transferPoints;
            }
            set
            {
                if (_transferPoints != value)
                {
                    _transferPoints = value;
                    RaisePropertyChanged(() => TransferPoints);
                }
            }
        }

        /// <summary>
        /// Item sizes for instruments; plain stored list with change notification.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> InstrumentPackItemSizes
        {
            get
            {
                return _instrumentPackItemSizes;
            }
            set
            {
                if (_instrumentPackItemSizes != value)
                {
                    _instrumentPackItemSizes = value;
                    RaisePropertyChanged(() => InstrumentPackItemSizes);
                }
            }
        }

        /// <summary>
        /// Item sizes for limited-use items; plain stored list with change notification.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> LimitedUsePackItemSizes
        {
            get
            {
                return _limitedUsePackItemSizes;
            }
            set
            {
                if (_limitedUsePackItemSizes != value)
                {
                    _limitedUsePackItemSizes = value;
                    RaisePropertyChanged(() => LimitedUsePackItemSizes);
                }
            }
        }

        /// <summary>
        /// Item sizes for implants; plain stored list with change notification.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> ImplantPackItemSizes
        {
            get
            {
                return _implantPackItemSizes;
            }
            set
            {
                if (_implantPackItemSizes != value)
                {
                    _implantPackItemSizes = value;
                    RaisePropertyChanged(() => ImplantPackItemSizes);
                }
            }
        }

        /// <summary>
        /// Manufacturers list; setter notifies only when a different collection is assigned.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> PackManufacturers
        {
            get
            {
                return _packManufacturers;
            }
            set
            {
                if (_packManufacturers != value)
                {
                    _packManufacturers = value;
                    RaisePropertyChanged(() => PackManufacturers);
                }
            }
        }

        /// <summary>
        /// Suppliers are held as ForeignKeyItem; same reference check before notifying.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> SupplierList
        {
            get
            {
                return _supplierList;
            }
            set
            {
                if (_supplierList != value)
                {
                    _supplierList = value;
                    RaisePropertyChanged(() => SupplierList);
                }
            }
        }

        /// <summary>
        /// Models list; stored and announced only on a new instance.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> PackModels
        {
            get
            {
                return _packModels;
            }
            set
            {
                if (_packModels != value)
                {
                    _packModels = value;
                    RaisePropertyChanged(() => PackModels);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> PackCategories
        {
            get
            {
                return _packCategories;
            }
            set
            {
                // Compares through the PackCategories getter, which returns the backing field, so
                // this behaves like the field comparison in the other setters.
                if (PackCategories != value)
                {
                    _packCategories = value;
                    RaisePropertyChanged(() => PackCategories);
                }
            }
        }
        #endregion
    }
}
