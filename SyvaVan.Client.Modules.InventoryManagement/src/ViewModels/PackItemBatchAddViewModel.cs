/*
 * Lets a user record batch numbers against the lines of a pack, then save the pack. Navigating to
 * the view with an id loads the pack through DataService, refreshes the header labels and rebuilds
 * PackItems as one ItemViewModel per visible line. The check and batch commands act on
 * SelectedItem: checking a line that requires a batch opens the batch prompt, and the line is
 * checked only if a non-blank number is confirmed. Each ItemViewModel writes its changes into its
 * wrapped PackItemDTO from Model.Items, and the save command sends Model through SavePackRequest.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Responses.Inventory;
using System.Windows.Input;
using SyvaVan.Common.Validation;
using SyvaVan.Client.Infrastructure;
using System.Collections.ObjectModel;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; KeepAlive = false lets Prism drop the view from
    /// its region once navigation leaves it, so each visit starts with a new instance.
    /// </summary>
    [Export(typeof(IPackItemBatchAddViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class PackItemBatchAddViewModel : AddEditRecordViewModel<PackFullDTO>, IPackItemBatchAddViewModel
    {
        /// <summary>
        /// Created empty in the constructor and refilled in place by SetPackItemBatchStatus, so
        /// bindings keep the same collection instance.
        /// </summary>
        private ObservableCollection<ItemViewModel> _packItems;

        #region Commands
        private DelegateCommand _setItemCheckedCommand;
        private DelegateCommand _setBatchCommand;
        private DelegateCommand _viewMediaLibraryCommand;
        private DelegateCommand _saveBuildPackCommand;
        #endregion

        #region Properties
        private ItemViewModel _selectedItem;
        private bool _isShowHeaders;
        #endregion

        [ImportingConstructor]
        public PackItemBatchAddViewModel()
        {
            _setItemCheckedCommand = new DelegateCommand(SetItemChecked);
            _setBatchCommand = new DelegateCommand(SetBatchNumber);
            _viewMediaLibraryCommand = new DelegateCommand(ViewMediaLibrary);
            // CanSaveBuildPack is the guard; the RaiseCanExecuteChanged calls elsewhere make the
            // UI query it again.
            _saveBuildPackCommand = new DelegateCommand(SaveBuildPack, CanSaveBuildPack);
            
            _packItems = new ObservableCollection<ItemViewModel>();
        }

        #region Properties
        public ICommand SetItemCheckedCommand
        {
            get { return _setItemCheckedCommand; }
        }

        public ICommand SetBatchCommand
        {
            get { return _setBatchCommand; }
        }

        public ICommand ViewMediaLibraryCommand
        {
            get { return _viewMediaLibraryCommand; }
        }

        public ICommand SaveBuildPackCommand
        {
            get { return _saveBuildPackCommand; }
        }

        /// <summary>
        /// The four Pack* label properties read straight from Model, so they only show new values
        /// when UpdateLabels raises change notifications after Model is replaced.
        /// </summary>
        public string PackCode
        {
            get { return Model.UniqueCode; }
        }

        public string PackUserCode
        {
            get { return Model.UserCode; }
        }

        public string PackGIAI
        {
            get { return Model.GIAI; }
        }

        public string PackDescription
        {
            get { return Model.Description; }
        }

        public ObservableCollection<ItemViewModel> PackItems
        {
            get { return _packItems; }
            set
            {
                // Notifies only when a different collection instance is assigned; changes inside
                // the collection are reported by the ObservableCollection itself.
                if (_packItems != value)
                {
                    _packItems = value;
                    RaisePropertyChanged(() => PackItems);
                }
            }
        }

        public ItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Performs checking or unchecking the SelectedItem. 
        /// </summary>
        private void SetItemChecked()
        {
            // With no selection the command does nothing, and none of the notifications at the end
            // are raised.
            if (SelectedItem != null)
            {
                if (SelectedItem.IsChecked)
                {
                    SelectedItem.IsChecked = false;

                    // Unchecking always discards the batch number; the status falls back to
                    // BatchNumberRequiredUnchecked or Unchecked, depending on whether the line
                    // needs a batch.
                    SelectedItem.BatchNumber = null; // Clear the batch number
                    if (SelectedItem.IsBatchNumberRequired)
                        SelectedItem.BatchStatus = PackItemBatchStatusEnum.BatchNumberRequiredUnchecked;
                    else
                        SelectedItem.BatchStatus = PackItemBatchStatusEnum.Unchecked;
                }
                else
                {
                    // The item is being checked as per the settings. For example, if the batch number is required, then we should guide the user to insert a batch number before checking. 
                    if(SelectedItem.IsBatchNumberRequired)
                    {
                        // Launch SetBatchNumber method by passing true (onChecked) as parameter. 
                        SetBatchNumber(true);
                    }
                    else
                    {
                        // Only lines that need no batch number are checked directly; lines that do
                        // need one go through the prompt above, so they are never checked without
                        // a batch.
                        SelectedItem.IsChecked = true; // Will only mark the item as checked
                        SelectedItem.BatchStatus = PackItemBatchStatusEnum.Checked;
                    }
                }

                // Both command states and the batch button state may depend on the check state
                // that just changed, so they are refreshed after either branch.
                _saveBuildPackCommand.RaiseCanExecuteChanged();
                _setBatchCommand.RaiseCanExecuteChanged();

                RaisePropertyChanged(() => SelectedItem.IsBatchButtonEnabled);
            }
        }

        // This is the handler for the standard button click; we actually launch the method overload
        private void SetBatchNumber()
        {
            // if the item is null, do not allow changes
            if(SelectedItem != null)
            {
                // A button press is never treated as part of checking a line. The parameter is
                // only passed on and is not read inside the overload.
                SetBatchNumber(isOnChecked: false);
            }
        }

        /// <summary>
        /// Opens the Quick Text service to collect input and sets the batch status.
        /// </summary>
        /// <param name="isOnChecked">True if the context is the IsChecked PropertyChanged</param>
        private void SetBatchNumber(bool isOnChecked)
        {
            if(SelectedItem != null)
            {
                // The prompt opens with the current batch number, so editing starts from the
                // existing value, and the entry is capped at 50 characters.
                var quickTextRequest = new QuickTextDTO
                {
                    UserPrompt = "Batch Number",
                    MaxQuickTextLength = 50,
                    QuickText = SelectedItem.BatchNumber,
                    DisplayTextCount = true
                };

                base.RaiseQuickTextRequest("Enter Batch Number", quickTextRequest, (confirmed, content) =>
                {
                    // Cancelling the prompt leaves the line unchanged. This means a required line
                    // that was being checked stays unchecked.
                    if (confirmed)
                    {
                        // A blank or whitespace entry clears the batch. A required line goes back
                        // to BatchNumberRequiredUnchecked and is unchecked, while a line that
                        // needs no batch becomes Checked without changing IsChecked.
                        if(string.IsNullOrWhiteSpace(content.QuickText))
                        {
                            SelectedItem.BatchNumber = null;
                            if (SelectedItem.IsBatchNumberRequired)
                            {
                                SelectedItem.BatchStatus = PackItemBatchStatusEnum.BatchNumberRequiredUnchecked;

                                // explicitly uncheck
                                SelectedItem.IsChecked = false;
                            }
                            else
                                SelectedItem.BatchStatus = PackItemBatchStatusEnum.Checked;
                        }
                        else
                        {
                            // A non-blank entry is stored as given. For example, entering "B12" on
                            // a required line sets BatchNumberRequiredChecked and checks the line,
                            // while on a line that needs no batch it sets BatchNumberChecked.
                            SelectedItem.BatchNumber = content.QuickText;
                            if (SelectedItem.IsBatchNumberRequired)
                            {
                                SelectedItem.BatchStatus = PackItemBatchStatusEnum.BatchNumberRequiredChecked;

                                // explicitly check
                                SelectedItem.IsChecked = true;
                            }
                            else
                                SelectedItem.BatchStatus = PackItemBatchStatusEnum.BatchNumberChecked;
                        }
                    }
                });

                // Raised once the prompt request has been issued, not from inside the confirmation
                // callback.
                _saveBuildPackCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Returns true in every case, so the save command is always enabled, whatever state the
        /// lines are in.
        /// </summary>
        private bool CanSaveBuildPack()
        {
            return true;
        }

        /// <summary>
        /// Goes through the base Save, which ends in DispatchSaveRequest with the current Model.
        /// </summary>
        private void SaveBuildPack()
        {
            // Reuse the save model mechanism. This is a popup, so we don't need to follow the standard pattern here. 
            Save();
        }

        private void ViewMediaLibrary()
        {
            var parameter = new UriQuery();
            // The pack id is passed as the "id" query parameter to the media view, which opens in
            // PopupRegion.
            parameter.Add("id", Model.PackId.ToString());

            NavigateToView("PopupRegion", "ImageDocumentAssistView", parameter, null);
        }

        /// <summary>
        /// Rebuilds PackItems from Model.Items. Stock lines are always listed, and other line types
        /// are listed only when _isShowHeaders is set.
        /// </summary>
        private void SetPackItemBatchStatus()
        {
            PackItems.Clear();
            ((ISettingsReader)SettingService).GetStringSetting(SettingEnum.HeaderBatchStatusInd);
            foreach (var element in Model.Items)
            {
                if (_isShowHeaders 
                    || (element.LineType == PackItemLineTypeEnum.StockItem))
                {
                    // A status that is already stored is kept. A line with no status gets a
                    // default here, because ItemViewModel.BatchStatus reads the value without a
                    // null check. For example, a stock line with IsBatchNumberRequired = true gets
                    // BatchNumberRequiredUnchecked, while a header or a line with a null flag gets
                    // Unchecked.
                    if (!element.BatchStatus.HasValue)
                    {
                        if (element.LineType != PackItemLineTypeEnum.StockItem)
                            element.BatchStatus = PackItemBatchStatusEnum.Unchecked;
                        else if (element.IsBatchNumberRequired != null && element.IsBatchNumberRequired.Value)
                            element.BatchStatus = PackItemBatchStatusEnum.BatchNumberRequiredUnchecked;
                        else
                            element.BatchStatus = PackItemBatchStatusEnum.Unchecked;
                    }

                    // Each wrapper holds the DTO taken from Model.Items, so edits made through it
                    // are written to the entities that SaveBuildPack sends.
                    var itemVm = new ItemViewModel(element);
                    PackItems.Add(itemVm);
                }
            }

            _saveBuildPackCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Updates the current label values.
        /// </summary>
        private void UpdateLabels()
        {
            // Model has just been replaced, so the bindings on every label must read it again.
            RaisePropertyChanged(() => PackCode);
            RaisePropertyChanged(() => PackUserCode);
            RaisePropertyChanged(() => PackGIAI);
            RaisePropertyChanged(() => PackDescription);
        }
        #endregion

        #region Overrides
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Clears the lines of any earlier pack before the base navigation runs.
            if (PackItems != null)
                PackItems.Clear();

            // The setting is read before the base call, so it is already in place if that
            // navigation leads to SetPackItemBatchStatus.
            _isShowHeaders = ((ISettingsReader)SettingService).GetBooleanSetting(SettingEnum.AllowHeaderSelectionForBatchStatus);

            base.OnNavigatedToView(navigationContext, callback);

            // The title is set after the base call.
            base.Title = "Add Batch Numbers To Tray Set Contents";
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            // The steps run in order once the response arrives: the new Model comes first, then
            // the labels and lines, and callback is invoked only after PackItems has been rebuilt.
            base.DataService.DispatchRequest<GetPackRequest, PackResponse>(new GetPackRequest { EntityId = id },
                                          response =>
                                          {
                                              Model = response.Entity;
                                              UpdateLabels();
                                              SetPackItemBatchStatus();

                                              callback.Invoke();
                                          });
        }

        protected override void CreateDefaultModel()
        {
            Model = new PackFullDTO();
        }

        protected override Common.Enums.PermissionEnum GetSavePermission()
        {
            // The permission the base class checks for saving.
            return Common.Enums.PermissionEnum.PackBuildEdit;
        }

        protected override void DispatchSaveRequest(Action<PackFullDTO> onSaved)
        {
            // The whole pack is sent, including any batch numbers and statuses changed through the
            // item wrappers. The saved entity returned by the server is handed to onSaved.
            var request = new SavePackRequest() { Entity = Model };

            DataService.DispatchRequest<SavePackRequest, PackResponse>(request, response =>
            {
                onSaved(response.Entity);
            });
        }

        protected override void OnCancelButtonSelected()
        {
            // Prompt confirmation before leaving without saving.
            var message = "Are you sure you wish to cancel this process without saving?";
            // Leaves through OnGoBack(true) only when the user confirms; declining keeps the view
            // open with its edits intact.
            base.RaiseConfirmInteractionRequest("Cancel Batch Allocation", message, confirmed => 
            {
                if (confirmed)
                    OnGoBack(true);
            });
        }
        #endregion

        #region Nested ViewModel
        /// <summary>
        /// Wraps one pack line for binding. The check state lives in _isChecked, while the batch
        /// number and status are read from and written to the wrapped DTO.
        /// </summary>
        public sealed class ItemViewModel : NotificationObject
        {
            private PackItemDTO _item;
            private bool _isChecked;

            public ItemViewModel(PackItemDTO item)
            {
                _item = item;

                // The initial check state comes from the stored status: only the three "checked"
                // statuses start checked, and every other status, or a null status, starts
                // unchecked.
                if (item.BatchStatus != null)
                {
                    switch (item.BatchStatus)
                    {
                        case PackItemBatchStatusEnum.Checked:
                        case PackItemBatchStatusEnum.BatchNumberChecked:
                        case PackItemBatchStatusEnum.BatchNumberRequiredChecked:
                            _isChecked = true;
                            break;
                        default:
                            break;
                    }
                }

                RaisePropertyChanged(() => CheckedButtonText);
                RaisePropertyChanged(() => BatchButtonText);
                RaisePropertyChanged(() => IsBatchButtonEnabled);
            }

            public bool IsStockItem
            {
                get
                {
                    return this._item.LineType == PackItemLineTypeEnum.StockItem;
                }
            }

            public string Heading
            {
                get
                {
                    if (this._item.LineType == PackItemLineTypeEnum.Heading)
                    {
                        return "HEADER HERE";
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }

            public PackItemDTO Item
            {
                get
                {
                    return _item;
                }
            }

            public PackItemBatchStatusEnum BatchStatus
            {
                get
                {
                    // Throws if the DTO has no status. SetPackItemBatchStatus assigns one before
                    // creating any wrapper.
                    return _item.BatchStatus.Value;
                }
                set
                {
                    if(_item.BatchStatus != value)
                    {
                        _item.BatchStatus = value;
                        RaisePropertyChanged(() => BatchStatus);
                    }
                }
            }

            public string BatchNumber
            {
                get
                {
                    return _item.BatchNumber;
                }
                set
                {
                    if(_item.BatchNumber != value)
                    {
                        _item.BatchNumber = value;

                        RaisePropertyChanged(() => BatchNumber);
                        // The button text depends on whether a batch number exists, so it must
                        // refresh along with the number.
                        RaisePropertyChanged(() => BatchButtonText);
                    }
                }
            }

            public bool IsBatchNumberRequired
            {
                get
                {
                    // A null flag counts as not required.
                    return _item.IsBatchNumberRequired.HasValue ? _item.IsBatchNumberRequired.Value : false;
                }
            }

            public bool IsBatchButtonEnabled
            {
                get
                {
                    // The batch button is enabled only while the line is checked.
                    return _isChecked;
                }
            }

            public bool IsChecked
            {
                get { return _isChecked; }
                set
                {
                    if (_isChecked != value)
                    {
                        _isChecked = value;
                        // The button texts and the enabled state are derived from this flag, so
                        // each of them is notified as well.
                        RaisePropertyChanged(() => IsChecked);
                        RaisePropertyChanged(() => CheckedButtonText);
                        RaisePropertyChanged(() => IsBatchButtonEnabled);
                        RaisePropertyChanged(() => BatchButtonText);
                    }
                }
            }

            public string CheckedButtonText
            {
                get
                {
                    return IsChecked ? "Uncheck" : "Check";
                }
            }

            public string BatchButtonText
            {
                get
                {
                    // An empty or whitespace batch number shows "Add"; any other value shows
                    // "Edit".
                    return string.IsNullOrWhiteSpace(BatchNumber) ? "Add" : "Edit";
                }
            }

            public string StockDescription
            {
                get { return this._item.StockDescription; }
            }

            public string StockCode
            {
                get { return this._item.StockCode; }
            }

            public string StockUserCode
            {
                get { return this._item.StockUserCode; }
            }

            public string StockGIAI
            {
                get { return this._item.GIAI; }
            }

            public long? Quantity
            {
                get
                {
                    // Only stock lines report a quantity; header and other lines return null.
                    return IsStockItem ? (long?)this._item.Quantity : null;
                }
            }
        }
        #endregion
    }
}
