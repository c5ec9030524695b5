/*
 * Backs a dialog for choosing what to reprint for a pack: checklist, main and secondary labels,
 * tray flyer sheet, and several additional label types. On navigation it reads a pack id and two
 * flags from the navigation context and fetches the pack's label data through DataService. It then
 * seeds each option from application settings, limited by what the pack allows. Each boolean
 * option property mirrors a count or flag on Model.PrintOption, so ticking it changes the print
 * request and makes the reprint command re-check whether it can run. Shortcut commands clear all
 * options, switch on a fixed set by property expression, then go back, record a reprint history
 * entry and call the print service.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.IAP.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests.Report;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Report;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface; KeepAlive false makes Prism remove the view from its
    /// region once it is deactivated, so each visit starts with fresh state.
    /// </summary>
    [Export(typeof(IIAPReprintOptionViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class IAPReprintOptionViewModel : ViewModelWithModel<MainLabelDataSourceDTO>, IIAPReprintOptionViewModel
    {
        /// <summary>
        /// Set from the navigation context and used only as EntityId when fetching label data.
        /// </summary>
        private Guid _packId;
        /// <summary>
        /// The only command with a CanExecute predicate; every option setter and DefaultSettings
        /// call RaiseCanExecuteChanged on it so bound buttons re-query CanRePrint.
        /// </summary>
        private DelegateCommand _rePrintCommand;
        /// <summary>
        /// The shortcut commands have no CanExecute; each handler checks its own gate property and
        /// does nothing when the gate is false.
        /// </summary>
        private DelegateCommand _printChecklistOnlyCommand;
        private DelegateCommand _printChecklistAndMainCommand;
        private DelegateCommand _printMainOnlyCommand;
        private DelegateCommand _printSecondaryOnlyCommand;
        private DelegateCommand _printMainAndSecondaryCommand;
        private DelegateCommand _printTrayFlyerSheetCommand;
        private DelegateCommand _printMainLabelAndTrayFlyerSheetCommand;
        private DelegateCommand _printAllCommand;
        private DelegateCommand _printAllLabelsCommand;
        private DelegateCommand _printAllAdditionalLabelsCommand;

        /// <summary>
        /// Backing fields for the option properties; writing them directly skips the sync with
        /// Model.PrintOption and the change notifications, so changes should go through the
        /// properties.
        /// </summary>
        public bool _checkList;
		/// <summary>
		/// Set in DefaultSettings from the pack item type and a setting; it gates the checklist and
		/// tray flyer shortcuts.
		/// </summary>
		public bool _checkListEnabled;
        public bool _mainLabel;
        public bool _secondaryLabel;
        public bool _trayFlyerSheet;
        public bool _heavyLabel;
        private bool _priorityLabel;
        private bool _freeFormatLabel;
        private bool _missingLabel;
        private bool _itemActionLabel;
        /// <summary>
        /// Read from the "IsLimitedUsePack" navigation value and exposed without a setter, so it
        /// stays fixed while the view is open.
        /// </summary>
        private bool _isLimitedUseItem;

        /// <summary>
        /// Read from the "GroupItems" navigation value and passed unchanged to the print service.
        /// </summary>
        private bool _groupStockItems;

        public bool _isMainFocused;

        /// <summary>
        /// Property-injected by MEF, so it is available only after composition, not inside the
        /// constructor.
        /// </summary>
        [Import]
        public IIAPPrintService IAPPrintService { get; set; }

        [ImportingConstructor]
        public IAPReprintOptionViewModel()
        {
            // Commands are built before any Model exists, so none of this touches Model;
            // CanRePrint handles a null Model.
            _rePrintCommand = new DelegateCommand(RePrint, CanRePrint);
            _printChecklistOnlyCommand = new DelegateCommand(PrintChecklistOnly);
            _printChecklistAndMainCommand = new DelegateCommand(PrintChecklistAndMain);
            _printMainOnlyCommand = new DelegateCommand(PrintMainOnly);
            _printSecondaryOnlyCommand = new DelegateCommand(PrintSecondaryOnly);
            _printMainAndSecondaryCommand = new DelegateCommand(PrintMainAndSecondary);
            _printTrayFlyerSheetCommand = new DelegateCommand(PrintTrayFlyerSheet);
            _printMainLabelAndTrayFlyerSheetCommand = new DelegateCommand(PrintMainAndTrayFlyerSheet);
            _printAllCommand = new DelegateCommand(PrintAll);
            _printAllLabelsCommand = new DelegateCommand(PrintAllLables);
            _printAllAdditionalLabelsCommand = new DelegateCommand(PrintAllAdditionalLables);
        }
        
        #region command binding

        public ICommand ReprintCommand
        {
            get { return _rePrintCommand; }
        }
        public ICommand PrintChecklistOnlyCommand
        {
            get { return _printChecklistOnlyCommand; }
        }
        public ICommand PrintChecklistAndMainCommand
        {
            get { return _printChecklistAndMainCommand; }
        }
        public ICommand PrintMainOnlyCommand
        {
            get { return _printMainOnlyCommand; }
        }
        public ICommand PrintSecondaryOnlyCommand
        {
            get { return _printSecondaryOnlyCommand; }
        }
        public ICommand PrintMainAndSecondaryCommand
        {
            get { return _printMainAndSecondaryCommand; }
        }
        public ICommand PrintTrayFlyerSheetCommand
        {
            get { return _printTrayFlyerSheetCommand; }
        }
        public ICommand PrintMainLabelAndTrayFlyerSheetCommand
        {
            get { return _printMainLabelAndTrayFlyerSheetCommand; }
        }
        public ICommand PrintAllCommand
        {
            get { return _printAllCommand; }
        }
        public ICommand PrintAllLabelsCommand
        {
            get { return _printAllLabelsCommand; }
        }
        public ICommand PrintAllAdditionalCommand
        {
            get { return _printAllAdditionalLabelsCommand; }
        }

        #endregion


        #region ViewModel properties

        public string Title
        {
            get { return "Select Print Type"; }
        }

        /// <summary>
        /// Maps the checkbox to a count of 1 or 0 on Model.PrintOption. Model and its PrintOption
        /// must be set before this is assigned, because the setter writes through them whenever the
        /// value changes.
        /// </summary>
        public bool CheckList
        {
            get { return _checkList; }
            set
            {
                if (_checkList != value)
                {
                    _checkList = value;
                    if (_checkList)
                    {
                        Model.PrintOption.NoOfCheckLists = 1;
                    }
                    else
                    {
                        Model.PrintOption.NoOfCheckLists = 0;
                    }
                    RaisePropertyChanged(() => CheckList);
                    // Re-query CanRePrint, since turning this off may leave nothing selected.
                    _rePrintCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsMainFocused
        {
            get { return _isMainFocused; }
            set
            {
                if (_isMainFocused != value)
                {
                    _isMainFocused = value;
                    RaisePropertyChanged(() => IsMainFocused);
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this raises no notification for itself.
        /// RefreshConditionalSettings runs on every assignment, even when the value is unchanged,
        /// and raises IsCheckListEnabled along with every derived gate property.
        /// </summary>
        public bool IsCheckListEnabled
        {
            get { return _checkListEnabled; }
            set
            {
				if (_checkListEnabled != value)
				{
					_checkListEnabled = value;
				}
				RefreshConditionalSettings();
            }
        }

        /// <summary>
        /// Same 1-or-0 mapping as CheckList, for NoOfMainLabels.
        /// </summary>
        public bool MainLabel
        {
            get { return _mainLabel; }
            set
            {
                if (_mainLabel != value)
                {
                    _mainLabel = value;
                    if (_mainLabel)
                    {
                        Model.PrintOption.NoOfMainLabels = 1;
                    }
                    else
                    {
                        Model.PrintOption.NoOfMainLabels = 0;
                    }
                    RaisePropertyChanged(() => MainLabel);
                    _rePrintCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Same 1-or-0 mapping, for NoOfSecondaryLabels.
        /// </summary>
        public bool SecondaryLabel
        {
            get { return _secondaryLabel; }
            set
            {
                if (_secondaryLabel != value)
                {
                    _secondaryLabel = value;
                    if (_secondaryLabel)
                    {
                        Model.PrintOption.NoOfSecondaryLabels = 1;
                    }
                    else
                    {
                        Model.PrintOption.NoOfSecondaryLabels = 0;
                    }
                    RaisePropertyChanged(() => SecondaryLabel);
                    _rePrintCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Same 1-or-0 mapping, for ReprintNoOfTrayFlyerSheet.
        /// </summary>
        public bool TrayFlyerSheet
        {
            get { return _trayFlyerSheet; }
            set
            {
                if (_trayFlyerSheet != value)
                {
                    _trayFlyerSheet = value;
                    if (_trayFlyerSheet)
                    {
                        Model.PrintOption.ReprintNoOfTrayFlyerSheet = 1;
                    }
                    else
                    {
                        Model.PrintOption.ReprintNoOfTrayFlyerSheet = 0;
                    }
                    RaisePropertyChanged(() => TrayFlyerSheet);
                    _rePrintCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Same 1-or-0 mapping, for ReprintNoOfHeavyLabel.
        /// </summary>
        public bool HeavyLabel
        {
            get { return _heavyLabel; }
            set
            {
                if (_heavyLabel != value)
                {
                    _heavyLabel = value;
                    if (_heavyLabel)
                    {
                        Model.PrintOption.ReprintNoOfHeavyLabel = 1;
                    }
                    else
                    {
                        Model.PrintOption.ReprintNoOfHeavyLabel = 0;
                    }
                    RaisePropertyChanged(() => HeavyLabel);
                    _rePrintCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Same 1-or-0 mapping, for ReprintNoOfFreeFormatLabel.
        /// </summary>
        public bool FreeFormatLabel
        {
            get { return _freeFormatLabel; }
            set
            {
                if (_freeFormatLabel != value)
                {
                    _freeFormatLabel = value;
                    if (_freeFormatLabel)
                    {
                        Model.PrintOption.ReprintNoOfFreeFormatLabel = 1;
                    }
                    else
                    {
                        Model.PrintOption.ReprintNoOfFreeFormatLabel = 0;
                    }
                    RaisePropertyChanged(() => FreeFormatLabel);
                    _rePrintCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Same 1-or-0 mapping, for ReprintNoOfPriorityLabel.
        /// </summary>
        public bool PriorityLabel
        {
            get { return _priorityLabel; }
            set
            {
                if (_priorityLabel != value)
                {
                    _priorityLabel = value;
                    if (_priorityLabel)
                    {
                        Model.PrintOption.ReprintNoOfPriorityLabel = 1;
                    }
                    else
                    {
                        Model.PrintOption.ReprintNoOfPriorityLabel = 0;
                    }
                    RaisePropertyChanged(() => PriorityLabel);
                    _rePrintCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Same 1-or-0 mapping, for ReprintNoOfMissingItemLabel.
        /// </summary>
        public bool MissingLabel
        {
            get { return _missingLabel; }
            set
            {
                if (_missingLabel != value)
                {
                    _missingLabel = value;
                    if (_missingLabel)
                    {
                        Model.PrintOption.ReprintNoOfMissingItemLabel = 1;
                    }
                    else
                    {
                        Model.PrintOption.ReprintNoOfMissingItemLabel = 0;
                    }
                    RaisePropertyChanged(() => MissingLabel);
                    _rePrintCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Stored on PrintOption as a boolean flag rather than a count, and CanRePrint tests it
        /// that way.
        /// </summary>
        public bool ItemActionLabel
        {
            get { return _itemActionLabel; }
            set
            {
                if (_itemActionLabel != value)
                {
                    _itemActionLabel = value;
                    Model.PrintOption.ReprintItemActionLabel = _itemActionLabel;
                    RaisePropertyChanged(() => ItemActionLabel);
                    _rePrintCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion

        #region Repoint options

        /// <summary>
        /// Shortcut handlers each test the same gate the view binds for enabling, so a call made
        /// while the gate is false leaves the current selection untouched and prints nothing.
        /// </summary>
        public void PrintChecklistOnly()
        {
			if (IsCheckListEnabled)
			{
				RePrintOptions(o => o.CheckList);
			}
        }
        public void PrintChecklistAndMain()
        {
			if (IsCheckListEnabled)
			{
				RePrintOptions(o => o.CheckList, o => o.MainLabel);
			}
        }
        public void PrintMainOnly()
        {
            RePrintOptions(o => o.MainLabel);
        }
        public void PrintSecondaryOnly()
        {
			// Secondary-label shortcuts run only for limited-use packs, while the all-labels
			// shortcut runs only for other packs.
			if (IsLimitedUseItem)
			{
				RePrintOptions(o => o.SecondaryLabel);
			}
        }
        public void PrintMainAndSecondary()
        {
			if (IsLimitedUseItem)
			{
				RePrintOptions(o => o.MainLabel, o => o.SecondaryLabel);
			}
        }

        public void PrintMainAndTrayFlyerSheet()
        {
			if (IsCheckListEnabled)
			{
				RePrintOptions(o => o.MainLabel, o => o.TrayFlyerSheet);
			}
        }
        public void PrintTrayFlyerSheet()
        {
			if (IsCheckListEnabled)
			{
				RePrintOptions(o => o.TrayFlyerSheet);
			}
			
        }

        public void PrintAll()
        {
            if (IsPrintAllAllowed)
            {
                // Turns on all nine options. It runs only when every additional label type is
                // available, the pack is not limited-use and the checklist is enabled.
                RePrintOptions(o => o.CheckList, o => o.MainLabel, o => o.SecondaryLabel, o => o.TrayFlyerSheet
                               , o => o.HeavyLabel, o => o.PriorityLabel, o => o.FreeFormatLabel, o => o.MissingLabel, o => o.ItemActionLabel);
            }
        }
        public void PrintAllLables()
        {
            if (IsPrintAllLabelsAllowed)
            {
                // Every label option except the checklist and the tray flyer sheet.
                RePrintOptions(o => o.MainLabel, o => o.SecondaryLabel, o => o.HeavyLabel, o => o.PriorityLabel, o => o.FreeFormatLabel, o => o.MissingLabel, o => o.ItemActionLabel);
            }
        }
        public void PrintAllAdditionalLables()
        {
            if (IsPrintAllAdditionalAllowed)
            {
                // The five additional label types only; main and secondary labels stay off after
                // the reset.
                RePrintOptions(o => o.HeavyLabel, o => o.PriorityLabel, o => o.FreeFormatLabel, o => o.MissingLabel, o => o.ItemActionLabel);
            }
        }

        /// <summary>
        /// Each expression must be a direct property access on this view model, such as o =&gt;
        /// o.MainLabel. Its body is read as a MemberExpression and the PropertyInfo is set to true,
        /// so the normal setter runs and PrintOption is updated. For example, PrintMainOnly leaves
        /// NoOfMainLabels at 1 and every other count at 0 before SendToPrint. Any other lambda
        /// shape is not supported.
        /// </summary>
        private void RePrintOptions(params Expression<Func<IAPReprintOptionViewModel, bool>>[] options)
        {
            // Clearing first keeps options ticked earlier in the dialog out of the shortcut's
            // print.
            ResetOptions();
            foreach (var p in from option in options let member = (option.Body as MemberExpression) let p = member.Member as PropertyInfo select p)
            {
                p.SetValue(this, true, null);
            }
            SendToPrint();
        }

        /// <summary>
        /// Goes through the setters, so every PrintOption count becomes 0 or false and the reprint
        /// command re-queries for each change.
        /// </summary>
        private void ResetOptions()
        {
            CheckList = false;
            MainLabel = false;
            SecondaryLabel = false;
            TrayFlyerSheet = false;
            HeavyLabel = false;
            FreeFormatLabel = false;
            PriorityLabel = false;
            MissingLabel = false;
            ItemActionLabel = false;
        }

        #endregion Repoint options

        #region Conditional options

        public bool IsPrintAllAllowed
        {
            get
            {
                // The gates chain: PrintAll needs PrintAllLabels, which needs PrintAllAdditional.
                // All three therefore depend on every additional label type being available for
                // this pack.
                return IsPrintAllLabelsAllowed && IsCheckListEnabled;
            }
        }

        //this consists of just labels printing
        public bool IsPrintAllLabelsAllowed
        {
            get
            {
                // Limited-use packs never get this shortcut.
                return !IsLimitedUseItem && IsPrintAllAdditionalAllowed;
            }
        }
        public bool IsPrintAllAdditionalAllowed
        {
            get
            {
                // All five must hold. A pack with no free-format text, for example, disables all
                // three "all" shortcuts.
                return IsHeavyLabelAllowed && IsPriorityLabelAllowed && IsFreeFormatAllowed && IsMissingLabelAllowed && IsItemActionLabelAllowed;
            }
        }
        public bool IsMainAndTrayFlyerSheetAllowed
        {
            get
            {
                return IsCheckListEnabled;
            }
        }
        public bool IsTrayFlyerSheetAllowed
        {
            get
            {
                return IsCheckListEnabled;
            }
        }
        public bool IsHeavyLabelAllowed
        {
            get
            {
                // False while Model is not yet loaded, as with the other gates that read Model.
                return Model != null && Model.Heavy;
            }
        }
        public bool IsFreeFormatAllowed
        {
            get
            {
                // Whitespace-only text counts as absent.
                return Model != null && !string.IsNullOrWhiteSpace(Model.FreeFormatLabel);
            }
        }
        public bool IsPriorityLabelAllowed
        {
            get
            {
                // Any priority other than Regular allows the priority label.
                return Model != null && Model.PriorityType != PackPriorityEnum.Regular;
            }
        }
        public bool IsMissingLabelAllowed
        {
            get
            {
                if (Model != null && Model.IsTrackable && Model.Items != null)
                {
                    // A null MissingQuantity counts as 0, so only an item with a positive missing
                    // quantity enables the label; untrackable packs never do.
                    return Model.Items.Any(x => (x.MissingQuantity ?? 0) > 0);
                }
                return false;
            }
        }
        public bool IsItemActionLabelAllowed
        {
            get
            {
                // Needs a trackable pack with at least one item action label; the fetch asks for
                // these with IncludeItemActionLabels.
                return Model != null && Model.IsTrackable && Model.ItemActionLabels != null && Model.ItemActionLabels.Any();
            }
        }

        public bool IsLimitedUseItem
        {
            get { return _isLimitedUseItem; }
        }

        public bool IsPackItemTypeSingle
        {
            // Only single-item packs can have the checklist disabled in DefaultSettings.
            get { return (Model != null && Model.PackItemTypeName == LookupNameEnum.PackItemSingle); }
        }

        #endregion Conditional options

        /// <summary>
        /// None of these gates has its own setter, so views bound to them update only when this
        /// runs; it is called from the IsCheckListEnabled setter and at the end of DefaultSettings.
        /// </summary>
        private void RefreshConditionalSettings()
        {
            RaisePropertyChanged(() => IsCheckListEnabled);
            RaisePropertyChanged(() => IsMainAndTrayFlyerSheetAllowed);
            RaisePropertyChanged(() => IsTrayFlyerSheetAllowed);
            RaisePropertyChanged(() => IsHeavyLabelAllowed);
            RaisePropertyChanged(() => IsFreeFormatAllowed);
            RaisePropertyChanged(() => IsPriorityLabelAllowed);
            RaisePropertyChanged(() => IsMissingLabelAllowed);
            RaisePropertyChanged(() => IsItemActionLabelAllowed);
            RaisePropertyChanged(() => IsPrintAllLabelsAllowed);
            RaisePropertyChanged(() => IsPrintAllAllowed);
            RaisePropertyChanged(() => IsPrintAllAdditionalAllowed);
        }

        public bool CanRePrint()
        {
            // True when Model exists and at least one count is positive or the item-action flag is
            // set. For example, right after ResetOptions everything is 0 or false, so this returns
            // false until an option is ticked again.
            return Model != null && (Model.PrintOption.NoOfCheckLists > 0
                || Model.PrintOption.NoOfMainLabels > 0
                || Model.PrintOption.NoOfSecondaryLabels > 0
                || Model.PrintOption.ReprintNoOfTrayFlyerSheet > 0
                || Model.PrintOption.ReprintNoOfHeavyLabel > 0
                || Model.PrintOption.ReprintNoOfPriorityLabel > 0
                || Model.PrintOption.ReprintNoOfFreeFormatLabel > 0
                || Model.PrintOption.ReprintNoOfMissingItemLabel > 0
                || Model.PrintOption.ReprintItemActionLabel);
        }

        private void RePrint()
        {
            // Checked again because Execute can be called without a prior CanExecute check.
            if (CanRePrint())
            {
                SendToPrint();
            }
        }

        /// <summary>
        /// Used by both the reprint command and the shortcuts. It navigates back before recording
        /// history and sending the print, and the print request takes Model as it stands, including
        /// ShowAssembledBy set here.
        /// </summary>
        private void SendToPrint()
        {
            
            Model.ShowAssembledBy = true;
            GoBack();
            CreateReprintHistory();
            IAPPrintService.IAPRePrintRequest(Model,_groupStockItems,true, true,true);
        }

        /// <summary>
        /// Requests label data for _packId, including item action labels. On success it replaces
        /// Model, applies DefaultSettings and then runs the callback. When the response is not a
        /// success, none of these happen, so the callback does not run.
        /// </summary>
        private void GetPrintModel(Action callback)
        {
            DataService.DispatchRequest<GetMainLabelDataRequest, MainLabelDataResponse>(new GetMainLabelDataRequest
                                                                                            {
                                                                                                EntityId = _packId,
                                                                                                IncludeItemActionLabels = true,
                                                                                            },
                                                                                        (response) => { if (response.IsSuccess) { Model = response.Entity; DefaultSettings(); callback.Invoke(); } });
        }

        /// <summary>
        /// Order matters. CheckList and IsCheckListEnabled are settled first because TrayFlyerSheet
        /// reads IsCheckListEnabled. For example, on a single-item pack with
        /// AssemblyIapModifyEnabled true, IsCheckListEnabled becomes false, so CheckList and
        /// TrayFlyerSheet end up false whatever their own settings say.
        /// </summary>
        private void DefaultSettings()
        {
			// Limited-use packs never default to printing the checklist.
			CheckList = SettingService.GetBooleanSetting(SettingEnum.IAPChecklistEnabled) && !IsLimitedUseItem;

			// Starts enabled; only single-item packs can turn it off below.
			IsCheckListEnabled = true;
			
			if (IsPackItemTypeSingle)
			{
				IsCheckListEnabled = !SettingService.GetBooleanSetting(SettingEnum.AssemblyIapModifyEnabled);
				
				if (!IsCheckListEnabled)
				{
					CheckList = false;
				}
			}

            MainLabel = SettingService.GetBooleanSetting(SettingEnum.IAPMainLabelEnabled);
            SecondaryLabel = SettingService.GetBooleanSetting(SettingEnum.IAPSecondaryLabelEnabled) && !IsLimitedUseItem;
            TrayFlyerSheet = SettingService.GetBooleanSetting(SettingEnum.IAPTrayFlyerSheetEnabled) && IsCheckListEnabled;
            HeavyLabel = SettingService.GetBooleanSetting(SettingEnum.IAPHeavyLabelEnabled) && IsHeavyLabelAllowed;
            FreeFormatLabel = SettingService.GetBooleanSetting(SettingEnum.IAPSpecialLabelEnabled) && IsFreeFormatAllowed;
            PriorityLabel = SettingService.GetBooleanSetting(SettingEnum.IAPPriorityLabelEnabled) && IsPriorityLabelAllowed;
            MissingLabel = SettingService.GetBooleanSetting(SettingEnum.IAPMissingLabelEnabled) && IsMissingLabelAllowed;
            ItemActionLabel = SettingService.GetBooleanSetting(SettingEnum.IAPItemActionLabelEnabled) && IsItemActionLabelAllowed;

            // Counts are written again explicitly because setters write only on a change. If a
            // property already held the new value from a previous Model, the freshly loaded
            // PrintOption would otherwise keep whatever the server sent.
            Model.PrintOption.NoOfCheckLists = CheckList ? 1 : 0;
            Model.PrintOption.NoOfMainLabels = MainLabel ? 1 : 0;
            Model.PrintOption.NoOfSecondaryLabels = SecondaryLabel ? 1 : 0;
            Model.PrintOption.ReprintNoOfTrayFlyerSheet = TrayFlyerSheet ? 1 : 0;
            Model.PrintOption.ReprintNoOfHeavyLabel = HeavyLabel ? 1 : 0;
            Model.PrintOption.ReprintNoOfFreeFormatLabel = FreeFormatLabel ? 1 : 0;
            Model.PrintOption.ReprintNoOfPriorityLabel = PriorityLabel ? 1 : 0;
            Model.PrintOption.ReprintNoOfMissingItemLabel = MissingLabel ? 1 : 0;
            Model.PrintOption.ReprintItemActionLabel = ItemActionLabel;

            // Raised again for the same reason: an unchanged value raises nothing from its setter,
            // but Model has been replaced.
            RaisePropertyChanged(() => CheckList);
            RaisePropertyChanged(() => MainLabel);
            RaisePropertyChanged(() => SecondaryLabel);
            RaisePropertyChanged(() => TrayFlyerSheet);
            RaisePropertyChanged(() => HeavyLabel);
            RaisePropertyChanged(() => FreeFormatLabel);
            RaisePropertyChanged(() => PriorityLabel);
            RaisePropertyChanged(() => MissingLabel);
            RaisePropertyChanged(() => ItemActionLabel);
            _rePrintCommand.RaiseCanExecuteChanged();

            // Re-evaluates every gate against the newly loaded Model.
            RefreshConditionalSettings();
        }

        /// <summary>
        /// Copies the current selection into a new print option DTO, renaming the reprint counts
        /// and turning the tray flyer count into a boolean. The request is dispatched without a
        /// response callback.
        /// </summary>
        private void CreateReprintHistory()
        {
            var option = new MainLabelPrintOptionDTO
            {
                NoOfCheckLists = Model.PrintOption.NoOfCheckLists,
                NoOfMainLabels = Model.PrintOption.NoOfMainLabels,
                NoOfSecondaryLabels = Model.PrintOption.NoOfSecondaryLabels,
                NoOfHeavyLabels = Model.PrintOption.ReprintNoOfHeavyLabel,
                NoOfPriorityLabels = Model.PrintOption.ReprintNoOfPriorityLabel,
                NoOfMissingItemsLabels = Model.PrintOption.ReprintNoOfMissingItemLabel,
                NoOfFreeFormatLabels = Model.PrintOption.ReprintNoOfFreeFormatLabel,
                PrintTrayFlyer = Model.PrintOption.ReprintNoOfTrayFlyerSheet > 0,
                ReprintItemActionLabel = Model.PrintOption.ReprintItemActionLabel
            };

            DataService.DispatchRequest<CreateIAPPrintHistoryRequest, EmptyResponse>(new CreateIAPPrintHistoryRequest
                                                                                         {
                                                                                             PackId = Model.PackId,
                                                                                             PrintOptions = option,
                                                                                             IsReprint = true,
                                                                                             PrintAdditionalLabels = true
                                                                                         });
        }

        #region View Interface

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Both flags are read before the fetch, because DefaultSettings reads IsLimitedUseItem
            // as soon as the data arrives.
            _packId = GetIdFromContext(navigationContext).Value;
            // Convert.ToBoolean returns false for null, so a missing flag means the pack is
            // treated as not limited-use.
            _isLimitedUseItem = Convert.ToBoolean(GetValueFromContext("IsLimitedUsePack"));
            _groupStockItems = Convert.ToBoolean(GetValueFromContext("GroupItems"));
            
            // Base navigation is deferred until the label data is loaded, so the view first
            // appears with a populated Model.
            GetPrintModel(() => base.OnNavigatedToView(navigationContext, callback));
        }

        #endregion View Interface

        #region ViewModel overrides

        protected override void InitViewData()
        {
            base.InitViewData();
            // Puts initial focus on the main-label choice.
            IsMainFocused = true;
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // Session user controls are disabled while the dialog is active. OnViewDeactivated
            // re-enables them before calling base, keeping the pair balanced.
            EventAggregator.GetEvent<Infrastructure.Events.SessionUserControlEvent>().Publish(SessionUserControlEnum.Disable);
        }

        protected override void OnViewDeactivated()
        {
            EventAggregator.GetEvent<Infrastructure.Events.SessionUserControlEvent>().Publish(SessionUserControlEnum.Enable);
            
            base.OnViewDeactivated();
        }

        #endregion ViewModel overrides
    }
}
