/*
 * Builds the rows of default print copy counts that the print settings editor shows for each
 * record type. SetDefaultPrints swaps in a new ObservableCollection and leaves it empty when no
 * Model is loaded. Otherwise it adds six DefaultPrintViewModel rows. Each row pairs a display
 * label and a LookupNameEnum record type with seven copy counts read through GetNumberSetting. It
 * ends by raising change notification for DefaultPrints, so that bound views pick up the new
 * collection instance instead of the one they held before.
 */
using FluentValidation;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Events;
using System.ComponentModel.Composition;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Client.Infrastructure.ViewModels;
using System.Collections.ObjectModel;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    public partial class PrintSettingsEditViewModel : AddEditRecordViewModel<SiteSettingsUpdateDTO>, IPrintSettingsEditViewModel
    {

        /// <summary>
        /// Each call rebuilds from scratch. Row objects from an earlier call are no longer
        /// reachable through _defaultPrints once this runs.
        /// </summary>
        private void SetDefaultPrints()
        {
            // A new instance is assigned rather than clearing the old one. That is why the
            // notification at the end is needed: views bound to the old collection keep showing it
            // until DefaultPrints is read again.
            _defaultPrints = new ObservableCollection<DefaultPrintViewModel>();

            // This check runs before any GetNumberSetting call, so with no Model the editor gets
            // zero rows and no settings are read.
            if (Model == null)
            {
                // This leaves the new empty collection in place. The DefaultPrints notification at
                // the end is not reached on this path.
                return;
            }

            // The seven counts are passed by position, in the same order in every row. Going by
            // the enum names, they are: total sticker copies, system check label, no-changes
            // label, components added or deleted, label check, duplicate label, and force export.
            // Swapping two arguments would still compile, because all of them come from the same
            // getter, but each count would land in the wrong place. This row is added first, so it
            // sits at index 0.
            this._defaultPrints.Add(new DefaultPrintViewModel("TRAY SET", LookupNameEnum.RecordTypeTraySet, GetNumberSetting(SettingEnum.DefaultTotalNoOfCopyForTraySetStickerPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForTSSystemCheckLabelPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNOOfCopyForNoChangesTSLabel),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForTSComponentsAddedOrDeleted),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForTSLabelCheck),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForTSDuplicateLabelPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNOOfCopyForForceExportTrayStickerPrint)));

            // The instrument pack row uses the IP-prefixed settings for the middle five counts.
            // Its total and force export counts use the InstPack names.
            this._defaultPrints.Add(new DefaultPrintViewModel("INSTRUMENT PACK", LookupNameEnum.RecordTypeInstrumentPackProcedure, GetNumberSetting(SettingEnum.DefaultTotalNoOfCopyForInstPackStickerPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForIPSystemCheckLabelPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNOOfCopyForNoChangesIPLabel),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForIPComponentsAddedOrDeleted),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForIPLabelCheck),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForIPDuplicateLabelPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNOOfCopyForForceExportInstPackStickerPrint)));


            // In the scope row, all seven setting names spell out Scope in full.
            this._defaultPrints.Add(new DefaultPrintViewModel("SCOPE", LookupNameEnum.RecordTypeScope, GetNumberSetting(SettingEnum.DefaultTotalNoOfCopyForScopeStickerPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForScopeSystemCheckLabelPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNOOfCopyForNoChangesScopeLabel),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForScopeComponentsAddedOrDeleted),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForScopeLabelCheck),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForScopeDuplicateLabelPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNOOfCopyForForceExportScopeStickerPrint)));


            // In the single row, the total and force export settings use SingleInst, while the
            // other five use Single.
            this._defaultPrints.Add(new DefaultPrintViewModel("SINGLE", LookupNameEnum.RecordTypeSingleInstrument, GetNumberSetting(SettingEnum.DefaultTotalNoOfCopyForSingleInstStickerPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForSingleSystemCheckLabelPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNOOfCopyForNoChangesSingleLabel),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForSingleComponentsAddedOrDeleted),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForSingleLabelCheck),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForSingleDuplicateLabelPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNOOfCopyForForceExportSingleInstStickerPrint)));

            // The soft pack row uses the SP abbreviation for the middle five counts and SoftPack
            // for the total and force export counts.
            this._defaultPrints.Add(new DefaultPrintViewModel("SOFT PACK", LookupNameEnum.RecordTypeSoftPackProcedure, GetNumberSetting(SettingEnum.DefaultTotalNoOfCopyForSoftPackStickerPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForSPSystemCheckLabelPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNOOfCopyForNoChangesSPLabel),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForSPComponentsAddedOrDeleted),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForSPLabelCheck),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForSPDuplicateLabelPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNOOfCopyForForceExportSoftPackStickerPrint)));

            // The ward pack row is added last, so it sits at index 5. Its force export setting
            // name ends in Sticker, while the other five rows' force export names end in
            // StickerPrint.
            this._defaultPrints.Add(new DefaultPrintViewModel("WARD PACK", LookupNameEnum.RecordTypeWardPackProcedure, GetNumberSetting(SettingEnum.DefaultTotalNoOfCopyForWardPackStickerPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForWPSystemCheckLabelPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNOOfCopyForNoChangesWPLabel),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForWPComponentsAddedOrDeleted),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForWPLabelCheck),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNoOfCopyForWPDuplicateLabelPrint),
                                                                                                            GetNumberSetting(SettingEnum.DefaultNOOfCopyForForceExportWardPackSticker)));

            // This is raised only after all six rows of seven counts are in place, which is 42
            // GetNumberSetting reads, so a view that re-reads DefaultPrints sees the complete list
            // at once. The lambda form names the property without a string literal.
            this.RaisePropertyChanged(() => this.DefaultPrints);
        }

    }
}
