/*
 * Runs the set-checking screen for one pack. OnNavigateToViewForEditing loads the pack into Model,
 * and SetPackItemStatus turns each of its items into an ItemViewModel row, matched back to the
 * pack item by Id. Scanning a code marks the first row whose GIAI, user code or batch number
 * matches as checked. Rows can also be marked missing, which adds repair-service entries to the
 * pack item, or given a batch number. Finishing saves only when no row is still unchecked;
 * otherwise a supervisor override first marks every unchecked row missing and then saves.
 * Alongside this, the screen shows pack and stock images, fetching thumbnails first and then
 * full-size images on selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface; with KeepAlive false, Prism removes the view from its
    /// region once it is navigated away from, so each visit gets a fresh instance.
    /// </summary>
    [Export(typeof(ISetCheckingViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class SetCheckingViewModel : AddEditRecordViewModel<PackFullDTO>, ISetCheckingViewModel
    {
        #region Commands

        /// <summary>
        /// Commands that have a can-execute predicate are refreshed by hand through
        /// RaiseCanExecuteChanged whenever SelectedItem or a missing quantity changes.
        /// </summary>
        private DelegateCommand _cancelSetCheckingCommand;
        private DelegateCommand _finishSetCheckingCommand;
        private DelegateCommand _pendingSetCheckingCommand;
        private DelegateCommand _setItemMissingCommand;
        private DelegateCommand _addBatchNumberCommand;
        private DelegateCommand _viewSetImageCommand;
        private DelegateCommand _showHideCodeCommand;
        private DelegateCommand _showPackImagesCommand;
        private DelegateCommand _scanCommand;

        #endregion

        [ImportingConstructor]
        public SetCheckingViewModel()
        {
            // Only the missing-item, batch-number and pack-image commands have predicates; the
            // rest are always enabled and do their own checks inside.
            this._setItemMissingCommand = new DelegateCommand(SetItemMissing, CanSetItemMissing);
            this._addBatchNumberCommand = new DelegateCommand(AddBatchNumber, CanAddBatchNumber);
            this._cancelSetCheckingCommand = new DelegateCommand(CancelSetChecking);
            this._finishSetCheckingCommand = new DelegateCommand(FinishSetChecking);
            this._pendingSetCheckingCommand = new DelegateCommand(PendingSetChecking);
            this._viewSetImageCommand = new DelegateCommand(this.DocumentAssist);

            this._showHideCodeCommand = new DelegateCommand(this.ShowHideCode);

            // The scan command is bound to the scan box and is also run straight from the
            // ScannedCode setter when the scan modifier asks for auto-enter.
            this._scanCommand = new DelegateCommand(CheckPackItem);
            this._showPackImagesCommand = new DelegateCommand(ShowPackImages, CanShowPackImages);

            // Dialog requests answered by the view; each Raise passes a callback that carries on
            // the flow once the dialog closes.
            this._editQuantityRequest = new InteractionRequest<Confirmation>();
            this._addBatchNoRequest = new InteractionRequest<Confirmation>();
            this._supervisorOverrideRequest = new InteractionRequest<Confirmation>();

            this._checkingItems = new ObservableCollection<ItemViewModel>();

            this.ScannedCodeValidated = new InteractionRequest<Notification>();

            // Codes start masked; SetPackItemStatus recomputes this flag from the operator's
            // permission once the pack has loaded.
            _GIAIcodesAreMasked = true;
        }

        public ICommand DoScan
        {
            get { return this._scanCommand; }
        }

        public ICommand SetItemMissingCommand
        {
            get { return this._setItemMissingCommand; }
        }

        public ICommand FinishSetCheckingCommand
        {
            get { return this._finishSetCheckingCommand; }
        }

        public ICommand CancelSetCheckingCommand
        {
            get { return this._cancelSetCheckingCommand; }
        }

        public ICommand PendingSetCheckingCommand
        {
            get { return this._pendingSetCheckingCommand; }
        }

        public ICommand AddBatchNumberCommand
        {
            get { return this._addBatchNumberCommand; }
        }

        public ICommand ViewSetImageCommand
        {
            get { return this._viewSetImageCommand; }
        }

        public ICommand ShowHideCodeCommand
        {
            get { return this._showHideCodeCommand; }
        }

        public ICommand ShowPackImagesCommand
        {
            get { return this._showPackImagesCommand; }
        }

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public bool IsAssistAllowed
        {
            // Read from the settings service on every get, not cached.
            get { return base.SettingService.GetBooleanSetting(SettingEnum.DocumentAssist); }
        }

        public bool IsShowHideCodeVisible
        {
            get
            {
                // Shown only to operators without ShowMarkedItems; operators with it start with
                // codes unmasked in SetPackItemStatus.
                return !base.AuthorizationService.HasPermission(PermissionEnum.ShowMarkedItems);
            }
        }

        private string _scannedCode;

        public string ScannedCode
        {
            get { return _scannedCode; }
            // The equality test compares the raw incoming value, but the stored value is the
            // modifier's Code, so the two can differ. When the modifier reports IsAutoEnter, the
            // scan runs at once, without a separate command from the view.
            set { 
                if (_scannedCode != value)
                {
                    var scanValueModifierResult = base.AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = scanValueModifierResult.Code;

                    RaisePropertyChanged(() => ScannedCode);

                    if (scanValueModifierResult.IsAutoEnter)
                    {
                        this.DoScan.Execute(null);
                    }
                }
            }
        }

        public String PackCode
        {
            // These pack properties read and write straight through to Model, so edits land on the
            // DTO that is later sent to the server.
            get { return Model.UniqueCode; }
            set
            {
                if (Model.UniqueCode != value)
                {
                    Model.UniqueCode = value;
                    RaisePropertyChanged(() => PackCode);
                }
            }
        }

        public String PackUserCode
        {
            get { return Model.UserCode; }
            set
            {
                if (Model.UserCode != value)
                {
                    Model.UserCode = value;
                    RaisePropertyChanged(() => PackUserCode);
                }
            }
        }

        public String PackDescription
        {
            get { return Model.Description; }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => PackDescription);
                }
            }
        }

        private string _code;

        /// <summary>
        /// Holds the last scanned code, pass or fail, after the scan box itself has been cleared.
        /// </summary>
        public string Code
        {
            get{ return _code; }
            set
            {
                if (_code != value)
                {
                    _code = value;
                    RaisePropertyChanged(() => Code);
                }
            }
        }

        private ObservableCollection<ItemViewModel> _checkingItems;
        public ObservableCollection<ItemViewModel> CheckingItems
        {
            get { return this._checkingItems; }
            set
            {
                if (this._checkingItems != value)
                {
                    this._checkingItems = value;
                    RaisePropertyChanged(() => this.CheckingItems);
                }
            }
        }

        private ItemViewModel _selectedItem;

        public ItemViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // The missing, batch and pack-image commands all read SelectedItem in their
                // predicates, so they must be refreshed on every change. Only a non-null selection
                // replaces the image panel; setting null, as ShowPackImages does, leaves it as it
                // is.
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => this.SelectedItem);
                    _setItemMissingCommand.RaiseCanExecuteChanged();
                    _addBatchNumberCommand.RaiseCanExecuteChanged();
                    _showPackImagesCommand.RaiseCanExecuteChanged();

                    if(_selectedItem != null)
                    {
                        //Get stock images
                        ViewStockImages();
                    }
                }
            }
        }

        private ScanStatusEnum? _scanStatus;

        /// <summary>
        /// Null means no scan has happened since the pack was loaded; otherwise it holds Pass or
        /// Fail from the most recent scan.
        /// </summary>
        public ScanStatusEnum? ScanStatus
        {
            get { return _scanStatus; }
            set
            {
                if (_scanStatus != value)
                {
                    _scanStatus = value;
                    RaisePropertyChanged(() => ScanStatus);
                }
            }
        }

        private string _scanInformation;

        public string ScanInformation
        {
            get { return _scanInformation; }
            set
            {
                if (_scanInformation != value)
                {
                    _scanInformation = value;
                    RaisePropertyChanged(() => ScanInformation);
                }
            }
        }

        private bool _isScanFocused;

        /// <summary>
        /// Set to true after a failed scan and on return to this view, so the view can put focus
        /// back in the scan box.
        /// </summary>
        public bool IsScanFocused
        {
            get { return _isScanFocused; }
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        } 

        #region Pick Argent

        /// <summary>
        /// Each request carries a Confirmation; the edit-quantity dialog gets EditQuantityParams,
        /// and the override dialog gets IAPSetCheckingOverrideParams.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _addBatchNoRequest;
       
        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        public IInteractionRequest AddBatchNoRequest
        {
            get { return _addBatchNoRequest; }
        }

        private readonly InteractionRequest<Confirmation> _supervisorOverrideRequest;
        public IInteractionRequest SupervisorOverrideRequest
        {
            get { return _supervisorOverrideRequest; }
        }

        #endregion

        #region Image Documents

        /// <summary>
        /// _imageList is the collection the view binds to; _packImageList keeps pack thumbnails
        /// once fetched, so pack images can be shown again without another request.
        /// </summary>
        private ObservableCollection<MediaFileDTO> _imageList;
        private IList<MediaFileDTO> _packImageList;

        public ObservableCollection<MediaFileDTO> ImageList
        {
            get
            {
                return _imageList;
            }
        }

        private MediaFileDTO _selectedImage;

        public MediaFileDTO SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                // GetSelectedImage runs before the change is raised; it may start an asynchronous
                // full-size fetch that sets Image later.
                if (_selectedImage != value)
                {
                    _selectedImage = value;
                    GetSelectedImage();
                    RaisePropertyChanged(() => SelectedImage);
                }
            }
        }

        private ImageSource _image;

        public ImageSource Image
        {
            get { return _image; }
            // No equality check, so every assignment raises a change, including repeated nulls.
            set
            {
                _image = value;
                RaisePropertyChanged(() => Image);
            }
        }

        private string _imageNotes;

        public string ImageNotes
        {
            get { return _imageNotes; }
            set
            {
                _imageNotes = value;
                RaisePropertyChanged(() => ImageNotes);
            }
        }

        private bool _isStretchChecked;
        public bool IsStretchChecked
        {
            get
            {
                return _isStretchChecked;
            }
            set
            {
                // Only checking picks a mode; unchecking changes nothing, so the mode stays
                // whatever the option last set to true chose.
                _isStretchChecked = value;

                if (value)
                {
                    // fill white space with blackground image and distort image
                    ImageStretchMode = Stretch.Fill;
                }

                RaisePropertyChanged(() => IsStretchChecked);
            }
        }

        private bool _isProportionalChecked;
        public bool IsProportionalChecked
        {
            get
            {
                return _isProportionalChecked;
            }
            set
            {
                _isProportionalChecked = value;

                if (value)
                {
                    ImageStretchMode = Stretch.Uniform;
                }

                RaisePropertyChanged(() => IsProportionalChecked);
            }
        }

        /// <summary>
        /// Starts as the default Stretch value until OnNavigatedToView checks the proportional
        /// option, which selects Uniform.
        /// </summary>
        private Stretch _imageStretchMode;
        public Stretch ImageStretchMode
        {
            get
            {
                return _imageStretchMode;
            }
            set
            {
                _imageStretchMode = value;
                RaisePropertyChanged(() => ImageStretchMode);
            }
        }

        #endregion

        #region Cancel Set Checking

        private bool CanCancelSetChecking()
        {
            // Always true, so the guard in CancelSetChecking never throws as written.
            return true;
        }

        private void CancelSetChecking()
        {
            if (!CanCancelSetChecking())
            {
                throw new InvalidOperationException();
            }

            // Leaves without sending anything; Model changes made on this screen are dropped.
            // Publishes null on both events, the same pair that the pending and save paths publish
            // after leaving.
            RaiseConfirmInteractionRequest("Cancel Set Checking", "Are you sure you wish to cancel Set Checking?", c =>
            {
                if (c)
                {
                    GoBack();
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                    EventAggregator.GetEvent<Infrastructure.Events.SetCheckingProcessingEvent>().Publish(null);
                }
            });
        }

        #endregion

        #region Check Item

        private void CheckPackItem()
        {
            // An empty or null scan does nothing; no status, sound or message is changed.
            if (String.IsNullOrEmpty(ScannedCode))
            {
                return;
            }

            // Only the first match in CheckingItems order (pack item SortOrder) is taken. If two
            // rows share user code "X", scanning "X" twice checks the first row twice, and the
            // second row stays as it was.
            var checkedItem = CheckingItems.FirstOrDefault(x => x.GIAI == ScannedCode || x.UserCode == ScannedCode || x.BatchNo == ScannedCode);

            if (checkedItem != null)
            {
                PassScanValidation(checkedItem);
            }
            else
            {
                FailScanValidaiton();
            }
        }

        private void PassScanValidation(ItemViewModel checkedItem)
        {
            // Pass path: sound and status first, then the last code is copied into Code before the
            // scan box is cleared for the next scan.
            ScanStatus = ScanStatusEnum.Pass;

            SoundPlayerService.PlaySound("Success.wav");

            ScanInformation = "Scanned Item Checked";
            Code = ScannedCode;
            ScannedCode = null;

            // Single needs exactly one pack item with this Id; rows are built one per pack item,
            // so the row's Id finds its own DTO.
            var changedItem = Model.Items.Single(x => x.Id == checkedItem.Id);

            // Scanning a row that was marked missing counts it as found. Every open repair entry
            // (no ReturnDate) gets a return date and reason, and the missing quantity drops to 0
            // on both row and DTO, whatever it was; for example 3 missing of 5 becomes 0.
            if (checkedItem.SetCheckingStatus == SetCheckingItemStatusEnum.MissingItem)
            {
                foreach (var item in changedItem.ItemRepairService)
                {
                    if (!item.ReturnDate.HasValue)
                    {
                        item.ReturnDate = GetCurrentDateAndTimeInRegion();
                        item.ReturnReason = "Scanned in IAP Set Checking";
                    }
                }
                changedItem.MissingQuantity = 0;
                checkedItem.MissingQuantity = 0;
                _setItemMissingCommand.RaiseCanExecuteChanged();
            }
            // Both the row and its DTO are set, so the saved pack carries the checked status.
            checkedItem.SetCheckingStatus = SetCheckingItemStatusEnum.CheckedItem;
            changedItem.SetCheckingStatus = SetCheckingItemStatusEnum.CheckedItem;
        }

        /// <summary>
        /// Fail path: unlike a pass, the scan box keeps the code, and the view is notified and
        /// refocused before the server lookup starts.
        /// </summary>
        private void FailScanValidaiton()
        {
            ScanStatus = ScanStatusEnum.Fail;
            SoundPlayerService.PlaySound("Failure.wav");

            Code = ScannedCode;

            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;

            // Asks the server where the unmatched code belongs.
            GetItemCorrectLocation(ScannedCode);
        }

        private void GetItemCorrectLocation(string ScannedCode)
        {
            // The parameter shadows the ScannedCode property, so the lookup uses the value passed
            // in. ScanInformation is set only in the response callback.
            DataService.DispatchRequest<GetLocatePackItemRequest, LocatePackItemSearchResponse>(new GetLocatePackItemRequest
            {
                EntityCode = ScannedCode
            }, itemResponse =>
            {
                // A hit means the code exists but not in this pack, so the locate popup opens in
                // PopupRegion with the found entity. A miss or a failed request both report that
                // the item does not exist.
                if (itemResponse.IsSuccess && itemResponse.Entity != null)
                {
                    ScanInformation = "Content not found in this Item";
                    var navigationParameters = new UriQuery
                    {
                        {"LocateResultType", LocateResultTypeEnum.Pack.ToString()},
                        {"ScannedArea", ScannedAreaEnum.SetChecking.ToString()}
                    };

                    NavigateToView("PopupRegion", "LocateItemView",
                        navigationParameters, itemResponse.Entity);
                }
                else
                {
                    ScanInformation = "Item does not exist ";
                }
            }
            );
        }
        #endregion

        #region Missing Items

        private bool CanSetItemMissing()
        {
            // Enabled while some quantity is not yet missing; quantity 3 with 3 missing disables
            // it, and quantity 3 with 1 missing allows it.
            return SelectedItem != null
                && SelectedItem.MissingQuantity != SelectedItem.Quantity;

        }

        private void SetItemMissing()
        {
            // The dialog is seeded with the quantity not yet missing, Quantity - MissingQuantity,
            // e.g. 3 - 1 = 2.
            this._editQuantityRequest.Raise(
                new Confirmation
                {
                    Title = "Missing Quantity",
                    Content = new EditQuantityParams
                    {
                        Quantity = (SelectedItem.Quantity - SelectedItem.MissingQuantity)
                    }
                },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        var context = (EditQuantityParams)confirmation.Content;

                        // A confirmed quantity of 0 is treated as 1, so a confirmed dialog always
                        // marks at least one unit. SelectedItem is read when the dialog closes,
                        // not when it opened.
                        if (context.SelectedQuantity == 0)
                        {
                            context.SelectedQuantity = 1;
                        }
                        SetPackItemMissing(SelectedItem, context.SelectedQuantity, context.Reason);
                    }
                });
        }

        /// <summary>
        /// Adds qtyMissing to the row's running missing total and marks the row missing. It then
        /// copies status and total to the matching pack item and appends one missing repair entry
        /// per unit. Returns after the first pack item with this Id; with no match, only the row
        /// changes.
        /// </summary>
        private void SetPackItemMissing(ItemViewModel stock, int qtyMissing, string reason, Guid? supervisorId = null)
        {
            stock.MissingQuantity += qtyMissing;
            _setItemMissingCommand.RaiseCanExecuteChanged();
            stock.SetCheckingStatus = SetCheckingItemStatusEnum.MissingItem;

            //Specify missing qty & do not return an item against an existing repair service
            foreach (var item in Model.Items)
            {
                if (item.Id == stock.Id)
                {
                    item.SetCheckingStatus = stock.SetCheckingStatus;
                    item.MissingQuantity = stock.MissingQuantity;

                    // Built once and then added qtyMissing times, so each added slot refers to
                    // this same DTO instance rather than a copy per unit.
                    var setMissingRepairService = new PackRepairServiceDTO
                    {
                        Type = RepairServiceTypeEnum.MissingItem,
                        Reason = reason,
                        SentDate = GetCurrentDateAndTimeInRegion(),
                        Id = Guid.Empty
                    };

                    var missingItemRepairService = setMissingRepairService;

                    // With an override, the supervisor, not the current operator, is recorded as
                    // the sender on the shared entry.
                    if (supervisorId.HasValue)
                    {
                        missingItemRepairService.SupervisorOverride = true;
                        missingItemRepairService.SentOperatorId = supervisorId.Value;
                    }

                    // Rebuilt as a new list: existing entries first, then the new ones. With 1
                    // existing entry and qtyMissing 2, the item ends with 3 entries, the last two
                    // being the same object.
                    var repairServices = new List<PackRepairServiceDTO>();

                    if (item.ItemRepairService.Count > 0)
                    {
                        foreach (var repairService in item.ItemRepairService)
                        {
                            repairServices.Add(repairService);
                        }
                    }

                    // A qtyMissing of 0 or less adds no entries but still marks the item missing
                    // and copies the total.
                    if (qtyMissing > 0)
                    {
                        for (int i = 1; i <= qtyMissing; i++)
                        {
                            repairServices.Add(missingItemRepairService);
                        }
                    }

                    item.ItemRepairService = repairServices;
                    return;
                }
            }


        }

        #endregion

        #region Batch No

        private bool CanAddBatchNumber()
        {
            // Batch numbers can only be given to rows without a GIAI; a row with a GIAI is
            // identified by that code instead.
            return SelectedItem != null 
                && String.IsNullOrWhiteSpace(SelectedItem.GIAI);
        }

        private void AddBatchNumber()
        {
            this.AddBatchRequest(confirm =>
            {
                if (confirm.Confirmed)
                {
                    // The dialog result is turned into text with ToString, stored on the row, and
                    // then copied onto the matching pack item's BatchNumber.
                    SelectedItem.BatchNo = confirm.Content.ToString();
                    AddBatchToItem(SelectedItem);
                }
            });
        }

        private void AddBatchRequest(Action<Confirmation> callback)
        {
            // Only forwards the confirmation to the caller's callback; acting on Confirmed is left
            // to the callback.
            this._addBatchNoRequest.Raise(
                new Confirmation
                {
                    Title = "Batch Information",
                },
                confirmation =>
                {
                    callback.Invoke(confirmation);
                });
        }

        private void AddBatchToItem(ItemViewModel batchItem)
        {
            foreach (var orderItem in Model.Items)
            {
                if (orderItem.Id == batchItem.Id)
                {
                    orderItem.BatchNumber = batchItem.BatchNo;
                    return;
                }
            }
        }

        #endregion

        #region Save Set Checking

        private bool CanFinishSetChecking()
        {
            var canFinish = true;

            // Only UncheckedItem rows block finishing; missing, unmarked and checked rows do not.
            // An empty list returns true. This is not the command's predicate; FinishSetChecking
            // calls it itself.
            for (int i = 0; i < CheckingItems.Count; i++)
            {
                if (CheckingItems[i].SetCheckingStatus == SetCheckingItemStatusEnum.UncheckedItem)
                {
                    canFinish = false;
                }
            }
            return canFinish;
        }

        private void FinishSetChecking()
        {
            // With rows still unchecked, finishing goes through the supervisor override instead of
            // refusing. Otherwise it uses the base class's save, for which this class overrides
            // GetSavePermission and DispatchSaveRequest.
            if (!CanFinishSetChecking())
            {
                CheckSupervisorOverride();
            }
            else
            {
                base.Save();
            }
        }

        private void PendingSetChecking()
        {
            // Set on Model before sending, so the status stays Pending locally even if the request
            // fails.
            Model.SetCheckingStatus = SetCheckingPackStatusEnum.Pending;

            DataService.DispatchRequest<IAPSetCheckingRequest, PackResponse>(new IAPSetCheckingRequest
            {
                Entity = Model
            }, response =>
            {
                // On failure the screen stays open and the checking state is kept; on success it
                // leaves and publishes the same null events as cancel.
                if (!response.IsSuccess)
                {
                    RaiseNotificationRequest("Set Checking", "The set checking progress could not be saved.");
                    return;
                }
                GoBack();
                EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                EventAggregator.GetEvent<Infrastructure.Events.SetCheckingProcessingEvent>().Publish(null);
            });

        }

        private void DocumentAssist()
        {
            // Opens the document-assist popup for the whole pack, keyed by its PackId.
            var navigationParameters = new UriQuery
            {
                {"id", Model.PackId.ToString()}
            };

            NavigateToView("PopupRegion", "ImageDocumentAssistView", navigationParameters);
        }

        #endregion

        #region Show/Hide Mask

        public String ShowHideCodeLabel
        {
            // This getter has a side effect: every read pushes the mask state to every row's
            // PermissionToShowCodes. Raising a change on this property is therefore how mask
            // changes reach the rows. The label names the action the button would take next.
            get
            {
                if (_GIAIcodesAreMasked)
                {
                    foreach (ItemViewModel viewModel in CheckingItems)
                    {
                        viewModel.PermissionToShowCodes = false;
                    }
                    return "Show Codes";
                }
                else
                {
                    foreach (ItemViewModel viewModel in CheckingItems)
                    {
                        viewModel.PermissionToShowCodes = true;
                    }
                    return "Hide Codes";
                }
            }
        }

        private void ShowHideCode()
        {
            // Unmasking needs an operator with ShowMarkedItems to scan in; masking again happens
            // at once, with no check.
            if (_GIAIcodesAreMasked)
            {
                CheckOperator();
            }
            else
            {
                _GIAIcodesAreMasked = !_GIAIcodesAreMasked;
                RaisePropertyChanged(() => this.ShowHideCodeLabel);
            }
        }

        private void CheckOperator()
        {
            // Subscribes to the cancel event only so that OnOperatorCancelled can unsubscribe
            // itself when the operator scan is cancelled.
            this.EventAggregator.GetEvent<Infrastructure.Events.OperatorScanCancelledEvent>().Subscribe(OnOperatorCancelled);

            AuthorizationService.RaiseOperatorScanRequest(new OperatorRequirements
            {
                PermissionsRequired =
                    new[]
                    {
                        PermissionEnum.ShowMarkedItems
                    },
                Callback = (authorised) =>
                {
                    // An authorised scan flips the mask and refreshes the label, which also
                    // updates every row. A refused scan leaves the codes masked and shows a
                    // message.
                    if (authorised)
                    {
                        _GIAIcodesAreMasked = !_GIAIcodesAreMasked;
                        RaisePropertyChanged(() => this.ShowHideCodeLabel);
                    }
                    else
                    {
                        var message = "You do not have sufficient permission to show marked items";
                        RaiseNotificationRequest("Access Denied", message, "OK");
                    }
                }
            });
        }

        private void OnOperatorCancelled(object obj)
        {
            // Removes the subscription made in CheckOperator.
            this.EventAggregator.GetEvent<Infrastructure.Events.OperatorScanCancelledEvent>().Unsubscribe(OnOperatorCancelled);
        }

        #endregion

        #region Pack Image List

        /// <summary>
        /// True means GIAI codes are hidden. It is read by the label, by GIAIcodeVisibility and by
        /// each row's PermissionToShowCodes, and set from permission in SetPackItemStatus.
        /// </summary>
        private bool _GIAIcodesAreMasked;

        public String GIAIcodeVisibility
        {
            // Returns WPF Visibility names as strings: "Collapsed" while codes are masked,
            // "Visible" otherwise.
            get { return _GIAIcodesAreMasked == true ? "Collapsed" : "Visible"; }
        }

        private bool CanShowPackImages()
        {
            // Needs cached pack images and a selected row, so the button is enabled only while
            // stock images are shown and pack images exist. Once pack images are shown,
            // SelectedItem is null and the button stays disabled until a row is selected.
            return _packImageList != null && SelectedItem != null && _packImageList.Any();
        }

        private void ShowPackImages()
        {
            if (CanShowPackImages())
            {
                // Clearing the selection first stops the setter from loading stock images; the
                // display is then filled from the pack cache.
                SelectedItem = null;
                _showPackImagesCommand.RaiseCanExecuteChanged();
                ViewPackImages();
            }
        }

        private void GetPackImageThumbnails()
        {
            // Thumbnails are appended to the pack cache and shown straight away. The command is
            // refreshed whether the request succeeded or not, since a successful fetch may be the
            // first time its predicate can pass.
            DataService.DispatchRequest<GetPackImagesThumbnailRequest, MediaFileListResponse>(
                new GetPackImagesThumbnailRequest
                {
                    PackId = Model.PackId
                }, response =>
                {
                    if (response.IsSuccess)
                    {
                        foreach (var mediaFile in response.Entity.MediaFiles)
                        {
                            _packImageList.Add(mediaFile);
                        }
                        ViewPackImages();
                    }
                    _showPackImagesCommand.RaiseCanExecuteChanged();
                }
            );
        }

        private void GetPackFullSizeImage()
        {
            DataService.DispatchRequest<GetPackImageRequest, GetPackImageResponse>(
                new GetPackImageRequest()
                {
                    EntityId = SelectedImage.Id,
                    IgnoreResizeOption = false
                },
                response =>
                {
                    // The thumbnail DTO is upgraded in place, so the cached entry holds the full
                    // image afterwards and later selections skip the request. GetSelectedImage is
                    // then called again; the image is no longer a thumbnail, so it goes straight
                    // to ViewImage. SelectedImage is read when the response arrives.
                    if (response.Entity != null)
                    {
                        //Only update the thumbmail with full source image
                        SelectedImage.FileStream = response.Entity.ImageStream;
                        SelectedImage.IsImageResized = response.Entity.IsResized;
                        SelectedImage.IsThumbnailImage = false;

                        GetSelectedImage();
                    }
                    else
                    {
                        RaiseNotificationRequest("Image not found", response.FailureReason);
                    }
                });
        }

        private void ViewPackImages()
        {
            // The display is rebuilt from the cache each time, so earlier stock images are cleared
            // out first.
            _imageList.Clear();
            Image = null;

            foreach (var imageItem in _packImageList)
            {
                _imageList.Add(imageItem);
            }

            RaisePropertyChanged(() => ImageList);

            // Picks the default image if there is one, otherwise the first, otherwise null; with
            // an empty cache nothing is selected.
            var defaultImage = _imageList.FirstOrDefault(x => x.IsDefault);

            if (defaultImage != null)
            {
                SelectedImage = defaultImage;
            }
            else
            {
                SelectedImage = _imageList.FirstOrDefault();
            }
            // Raised again because the setter does nothing when the same image is selected twice,
            // and the view still needs to refresh after the list was rebuilt.
            RaisePropertyChanged(() => SelectedImage);
        }
        #endregion

        #region Stock Image List

        /// <summary>
        /// Runs for each item with an assigned image while the pack loads, so images can arrive
        /// before the row is selected. The image is kept only when it has a stream, and only then
        /// are the other images fetched; a failed default means no extra images either.
        /// </summary>
        private void GetStockDefaultImage(ItemViewModel setItem)
        {
            // Find the Default, if it exists
            DataService.DispatchRequest<GetStockDefaultImageRequest, GetDocumentImageResponse>(
                new GetStockDefaultImageRequest()
                {
                    StockIdList =
                    new List<Guid>
                    {
                        setItem.StockId
                    }
                },
                response =>
                {
                    if (response.IsSuccess && response.Entity != null && response.Entity.FileStream != null)
                    {
                        setItem.StockImages.Add(response.Entity);

                        if (response.OtherDocumentImageIds.Any())
                        {
                            GetAdditionalStockImages(setItem, response.OtherDocumentImageIds);
                        }
                    }
                });
        }

        private void GetAdditionalStockImages(ItemViewModel setItem, List<Guid> additionalImageIds)
        {
            //If no OtherDocumentImageIds are present, do not continue
            if (additionalImageIds == null || !additionalImageIds.Any())
                return;

            // One request per image id, with the first argument set to true as isBackground is
            // passed elsewhere. Each successful image is added to the row's list in its own
            // callback.
            foreach (Guid imageId in additionalImageIds)
            {
                DataService.DispatchRequest<GetStockMediaImageRequest, GetDocumentImageResponse>(
                    true,
                    new GetStockMediaImageRequest()
                    {
                        ImageId = imageId,
                        IgnoreResizeOption = false
                    },
                    response =>
                    {
                        if (response.IsSuccess && response.Entity != null)
                        {
                            setItem.StockImages.Add(response.Entity);
                        }
                    });
            }
        }

        private void GetStockImageThumbnails(ItemViewModel itemData, bool isBackground)
        {
            // Fetches only when the row has an image and nothing is cached yet, so a row already
            // filled by GetStockDefaultImage keeps those images instead of thumbnails.
            if (itemData.HasImage && !itemData.StockImages.Any())
            {
                DataService.DispatchRequest<GetStockImagesThumbnailRequest, MediaFileListResponse>(
                    isBackground,
                    new GetStockImagesThumbnailRequest
                    {
                        StockId = itemData.StockId
                    }, response =>
                    {
                        if (response.IsSuccess)
                        {
                            // Replaces the row's list with the returned thumbnail list rather than
                            // adding to it.
                            itemData.StockImages = response.Entity.MediaFiles;
                        }
                    }
                );
            }
        }

        private void GetStockFullSizeImage()
        {
            DataService.DispatchRequest<GetStockImageRequest, GetStockImageResponse>(
                new GetStockImageRequest()
                {
                    EntityId = SelectedImage.Id,
                    IgnoreResizeOption = false
                },
                response =>
                {
                    // Same in-place upgrade as the pack variant: the stream is swapped on the
                    // selected DTO, which is then shown through GetSelectedImage.
                    if (response.Entity != null)
                    {
                        //Only update the thumbmail with full source image
                        SelectedImage.FileStream = response.Entity.ImageStream;
                        SelectedImage.IsImageResized = response.Entity.IsResized;
                        SelectedImage.IsThumbnailImage = false;

                        GetSelectedImage();
                    }
                    else
                    {
                        RaiseNotificationRequest("Image not found", response.FailureReason);
                    }
                });
        }

        private void ViewStockImages()
        {
            // Does nothing without a selection; otherwise it always clears the display first, even
            // for rows with no image.
            if (SelectedItem != null)
            {
                _imageList.Clear();
                Image = null;

                if (SelectedItem.HasImage)
                {
                    // Starts a thumbnail fetch when nothing is cached, then copies whatever the
                    // row's list holds at this point into the display.
                    if (!SelectedItem.StockImages.Any())
                    {
                        GetStockImageThumbnails(SelectedItem, false);
                    }

                    foreach (var imageItem in SelectedItem.StockImages)
                    {
                        _imageList.Add(imageItem);
                    }

                    RaisePropertyChanged(() => ImageList);

                    // Same choice as for pack images: the default image first, otherwise the first
                    // in the list, otherwise none.
                    var defaultImage = _imageList.FirstOrDefault(x => x.IsDefault);

                    if (defaultImage != null)
                    {
                        SelectedImage = defaultImage;
                    }
                    else
                    {
                        SelectedImage = _imageList.FirstOrDefault();
                    }
                    RaisePropertyChanged(() => SelectedImage);
                }
                else
                {
                    // A row without an image only gets this note; Image is already null from the
                    // clear above.
                    ImageNotes = "NO IMAGE FOR ITEM";
                }
            }
        }

        #endregion

        #region Image Helpers

        //Documents have custom logic based upon the process, this ensures we are returning the correct images, source or thumbnail

        public void GetSelectedImage()
        {
            // Cleared first so the previous picture does not stay on screen while a full-size
            // image is being fetched.
            Image = null;

            if (SelectedImage != null)
            {
                // Thumbnails are swapped for full-size images before display; the media source
                // decides which request is used, and any source other than Pack goes through the
                // stock request.
                if (SelectedImage.IsThumbnailImage)
                {
                    if (SelectedImage.MediaSource == MediaSourceEnum.Pack)
                    {
                        GetPackFullSizeImage();
                    }
                    else
                    {
                        GetStockFullSizeImage();
                    }
                }
                else
                {
                    ViewImage();
                }
            }
        }

        public void ViewImage()
        {
            // Returns when there is no selection, leaving Image and ImageNotes unchanged.
            if (SelectedImage == null)
                return;

            Image = ImageDocumentHelper.GetBitmapImage(SelectedImage.FileStream);
            RaisePropertyChanged(() => Image);

            // Notes are built in a fixed order: the default line, then the resized line, then the
            // image's own note. A default, resized image gives two blank-line-separated headers
            // followed by its note.
            StringBuilder imageNotesString = new StringBuilder();

            if (SelectedImage.IsDefault)
            {
                imageNotesString.AppendFormat("This is the default image{0}{0}", Environment.NewLine);
            }

            if (SelectedImage.IsImageResized)
            {
                imageNotesString.AppendFormat("Note - this image has been resized from the original{0}View the full sized image using Media Viewer{0}{0}", Environment.NewLine);
            }

            imageNotesString.Append(SelectedImage.Note);
            ImageNotes = imageNotesString.ToString();
        }

        #endregion

        /// <summary>
        /// Resets the scan area, recomputes the code mask from permission, and rebuilds all rows
        /// from Model.Items in SortOrder. It reads Model, so it runs only after the pack has been
        /// assigned.
        /// </summary>
        private void SetPackItemStatus()
        {
            CheckingItems.Clear();

            // Clearing ScannedCode goes through its setter, so the scan modifier is applied here
            // as well.
            ScannedCode = String.Empty;
            ScanInformation = String.Empty;
            Code = String.Empty;
            ScanStatus = null;
            Image = null;
            ImageNotes = string.Empty;

            _GIAIcodesAreMasked = !(base.AuthorizationService.HasPermission(PermissionEnum.ShowMarkedItems));

            foreach (PackItemDTO item in Model.Items.OrderBy(x => x.SortOrder))
            {
                var itemViewModel = new ItemViewModel(item.Id)
                    {
                        Description = item.StockDescription,
                        Quantity = (int)item.Quantity,
                        UserCode = item.StockUserCode,
                        Type = item.StockItemTypeDescription,
                        GIAI = item.GIAI,
                        BatchNo = item.BatchNumber,

                        HasImage = item.IsStockImageAssigned
                    };

                // A null missing quantity on the DTO leaves the row's MissingQuantity at 0.
                if (item.MissingQuantity != null)
                {
                    itemViewModel.MissingQuantity = (int)item.MissingQuantity.Value;
                }
                // The status is worked out again when the item or pack has no status yet, or the
                // pack is Unchecked or Missing, unless the item is already MissingItem. Otherwise
                // the stored status is kept; for example, a Pending pack keeps an item's Checked
                // status. A null item status always enters this branch, so the else branch never
                // reads a null Value.
                if ((!item.SetCheckingStatus.HasValue || !Model.SetCheckingStatus.HasValue
                    || Model.SetCheckingStatus.Value == SetCheckingPackStatusEnum.Unchecked
                    || Model.SetCheckingStatus.Value == SetCheckingPackStatusEnum.Missing)
                    && item.SetCheckingStatus != SetCheckingItemStatusEnum.MissingItem)
                {
                    // Worked out in order: any missing quantity means missing; otherwise a GIAI
                    // means it must be scanned (Unchecked); otherwise Unmarked, which does not
                    // block finishing. The result is also written to the DTO, so it is saved.
                    if (itemViewModel.MissingQuantity > 0)
                    {
                        itemViewModel.SetCheckingStatus = SetCheckingItemStatusEnum.MissingItem;
                        item.SetCheckingStatus = SetCheckingItemStatusEnum.MissingItem;
                    }
                    else if (!String.IsNullOrWhiteSpace(item.GIAI))
                    {
                        itemViewModel.SetCheckingStatus = SetCheckingItemStatusEnum.UncheckedItem;
                        item.SetCheckingStatus = SetCheckingItemStatusEnum.UncheckedItem;
                    }
                    else
                    {
                        itemViewModel.SetCheckingStatus = SetCheckingItemStatusEnum.UnmarkedItem;
                        item.SetCheckingStatus = SetCheckingItemStatusEnum.UnmarkedItem;
                    }
                }
                else
                {
                    itemViewModel.SetCheckingStatus = item.SetCheckingStatus.Value;
                }

                // Only items with both a stock id and an assigned image get StockId set and a
                // default-image request; others keep an empty StockId.
                if (item.StockId.HasValue && item.IsStockImageAssigned) {

                    itemViewModel.StockId = item.StockId.Value;

                    GetStockDefaultImage(itemViewModel);
                }

                // Each row starts with the current mask state. Raising the label inside the loop
                // lets its getter reapply that state to the rows added so far.
                itemViewModel.PermissionToShowCodes = !_GIAIcodesAreMasked;
                RaisePropertyChanged(() => this.ShowHideCodeLabel);

                CheckingItems.Add(itemViewModel);
            }

        }

        #region Supervisor Override

        private void CheckSupervisorOverride()
        {
            // A confirmed dialog goes on to validation; a cancelled one leaves all rows unchanged.
            SupervisorOverride(confirm =>
            {
                if (confirm.Confirmed)
                {
                    ValidateSupervisorOverride((IAPSetCheckingOverrideParams) confirm.Content);
                }
            });
        }

        private void SupervisorOverride(Action<Confirmation> callback)
        {
            // The override dialog starts with empty user and reason fields, which
            // ValidateSupervisorOverride requires to be filled.
            this._supervisorOverrideRequest.Raise(
                new Confirmation
                {
                    Title = "Supervisor Override required",
                    Content = new IAPSetCheckingOverrideParams
                    {
                        Reason = string.Empty,
                        User = string.Empty
                    }
                },
                confirmation =>
                {
                    callback.Invoke(confirmation);
                });
        }

        private void ValidateSupervisorOverride(IAPSetCheckingOverrideParams details)
        {
            // Both the user and the reason are required; if either is empty, a notice is shown and
            // no request is sent.
            if (string.IsNullOrEmpty(details.User) || string.IsNullOrEmpty(details.Reason))
            {
                base.RaiseNotificationRequest("Missing Information", "Both fields must be completed for override");
                return;
            }


            // Asks the server whether the named user holds ModifyItem; only the username is sent
            // in the credentials.
            var request = new CheckOperatorPermissionRequest
            {
                ReferenceCode = PermissionEnum.ModifyItem,
                Credentials = new OperatorScanCredentialsDTO
                {
                    Username = details.User
                }
            };

            DataService.DispatchRequest<CheckOperatorPermissionRequest, CheckOperatorPermissionResponse>(
                request,
                (response) =>
                {
                    SetSupervisorOverride(response, details.Reason);
                }
            );
        }

        private void SetSupervisorOverride(CheckOperatorPermissionResponse response, string reason)
        {
            // An authorised override marks every UncheckedItem row missing for its whole remaining
            // quantity, credited to the supervisor. For example, quantity 4 with 1 missing adds 3
            // entries and brings the total to 4. All those rows are then missing, so the save that
            // follows is no longer blocked.
            if (response.IsAuthorised)
            {

                foreach (var item in CheckingItems)
                {
                    if (item.SetCheckingStatus == SetCheckingItemStatusEnum.UncheckedItem)
                    {
                        SetPackItemMissing(item, item.Quantity - item.MissingQuantity, reason, response.OperatorId);
                    }
                }
                Save(true);
            }
            else
            {
                // A refused override changes nothing and leaves the screen open.
                base.RaiseNotificationRequest("Override request", "Operator Does Not Have Permission To Override Request");
            }
        }
        #endregion // Supervisor override

        #region Save/Delete Methods

        protected override PermissionEnum GetSavePermission()
        {
            // Saving this screen requires the Packs permission.
            return PermissionEnum.Packs;
        }

        protected override void CreateDefaultModel()
        {
            // A blank pack stands in until OnNavigateToViewForEditing replaces it with the loaded
            // one.
            Model = new PackFullDTO();
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // The image collections are created here, so the image methods, which use them without
            // null checks, expect this to have run.
            _imageList = new ObservableCollection<MediaFileDTO>();
            RaisePropertyChanged(() => ImageList);
            _packImageList = new List<MediaFileDTO>();
        }
        #endregion

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            Title = "Set Checking";

            // Proportional display is the starting mode, which sets ImageStretchMode to Uniform.
            IsProportionalChecked = true;
        }

        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            DataService.DispatchRequest<GetPackRequest, PackResponse>(
                    new GetPackRequest
                    {
                        EntityId = id
                    },
                    response =>
                    {
                        // With no pack returned, a notice is shown and the callback is never
                        // invoked.
                        if (response.Entity == null)
                        {
                            RaiseNotificationRequest("Pack not found", response.FailureReason);
                            return;
                        }

                        // The order matters: Model must be set before SetPackItemStatus reads its
                        // items, and pack thumbnails are fetched only for packs that have images.
                        Model = response.Entity;

                        SetPackItemStatus();

                        if (Model.IsImageAssigned)
                        {
                            GetPackImageThumbnails();
                        }

                        callback.Invoke();
                    }
                );
        }

        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            // On coming back to this view, the view is told to refocus the scan box, the same as
            // after a failed scan.
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        protected override void DispatchSaveRequest(Action<PackFullDTO> onSaved)
        {
            // Every save from this screen, whether a normal finish or an override, sends the pack
            // with the MissingItems status.
            Model.SetCheckingStatus = SetCheckingPackStatusEnum.MissingItems;

            DataService.DispatchRequest<IAPSetCheckingRequest, PackResponse>(new IAPSetCheckingRequest
            {
                Entity = Model
            }, response =>
            {
                // Unlike cancel and pending, a successful save publishes the saved pack rather
                // than null. On failure the callback does nothing, so the screen stays open.
                if (response.IsSuccess)
                {
                    GoBack();
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(response.Entity);
                    EventAggregator.GetEvent<Infrastructure.Events.SetCheckingProcessingEvent>().Publish(null);

                }
            });

        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            // Locks session user control while this screen is active; deactivation sets it back to
            // Default.
            EventAggregator.GetEvent<Infrastructure.Events.SessionUserControlEvent>().Publish(SyvaVan.Common.Enums.SessionUserControlEnum.Locked);
        }

        protected override void OnViewDeactivated()
        {
            // The image and row collections are replaced with new empty ones; the rows are swapped
            // through the field, so no change is raised for CheckingItems.
            Image = null;
            _imageList = new ObservableCollection<MediaFileDTO>();
            RaisePropertyChanged(() => ImageList);

            _checkingItems = new ObservableCollection<ItemViewModel>();

             EventAggregator.GetEvent<Infrastructure.Events.SessionUserControlEvent>().Publish(SyvaVan.Common.Enums.SessionUserControlEnum.Default);

            base.OnViewDeactivated();
        }

        #region ItemViewModel

        /// <summary>
        /// One row per pack item, keyed by the pack item's Id. It holds the display fields, the
        /// checking status, the code-mask flag and the row's cached stock images.
        /// </summary>
        public sealed class ItemViewModel : NotificationObject
        {
            private String _description;

            private Int32 _quantity;

            private String _userCode;

            private String _BatchNo;

            private String _GIAI;

            private Int32 _missingQuantity;

            private SetCheckingItemStatusEnum _setCheckingStatus;

            private readonly Guid _id;

            private String _type;

            private Guid _stockId;

            private Boolean _canShowGIAI;

            private Boolean _hasImage;

            private IList<MediaFileDTO> _stockImages;

            public ItemViewModel(Guid Id)
            {
                _id = Id;
                // StockImages starts as an empty list, so callers can use Any and Add without
                // checking for null.
                _stockImages = new List<MediaFileDTO>();

            }

            public Guid Id
            {
                get { return _id; }
            }

            public String Type
            {
                get { return _type; }
                set
                {
                    if (_type != value)
                    {
                        _type = value;
                        RaisePropertyChanged(() => this.Type);
                    }
                }
            }

            public SetCheckingItemStatusEnum SetCheckingStatus
            {
                get { return _setCheckingStatus; }
                set
                {
                    if (_setCheckingStatus != value)
                    {
                        _setCheckingStatus = value;
                        RaisePropertyChanged(() => this.SetCheckingStatus);
                        // GIAIMaskable is raised too, because checking a row changes whether its
                        // code is masked.
                        RaisePropertyChanged(() => this.GIAIMaskable);
                    }
                }
            }

            public String UserCode
            {
                get { return _userCode; }
                set
                {
                    if (_userCode != value)
                    {
                        _userCode = value;
                        RaisePropertyChanged(() => this.UserCode);
                    }
                }
            }

            public String Description
            {
                get { return _description; }
                set
                {
                    if (_description != value)
                    {
                        _description = value;
                        RaisePropertyChanged(() => this.Description);
                    }
                }
            }

            public Int32 Quantity
            {
                get { return _quantity; }
                set
                {
                    if (_quantity != value)
                    {
                        _quantity = value;
                        RaisePropertyChanged(() => this.Quantity);
                    }
                }
            }

            public Boolean PermissionToShowCodes
            {
                get { return _canShowGIAI; }
                // No equality check, so every assignment re-raises GIAI and GIAIMaskable;
                // ShowHideCodeLabel relies on this when it updates every row.
                set
                {
                    _canShowGIAI = value;
                    RaisePropertyChanged(() => this.GIAI);
                    RaisePropertyChanged(() => this.GIAIMaskable);
                }
            }

            public Boolean ShowMasked
            {
                // True exactly when GIAIMaskable returns "Marked": no permission, a non-blank
                // GIAI, and the row not yet checked.
                get { return !this.PermissionToShowCodes && !string.IsNullOrWhiteSpace(_GIAI) && _setCheckingStatus != SetCheckingItemStatusEnum.CheckedItem; }
            }

            public String GIAIMaskable
            {
                get 
                {
                    // The real code is shown when the operator may see codes, when there is no
                    // code, or once the row is checked. For example, GIAI "ABC" on an unchecked
                    // row without permission shows "Marked", and after a successful scan shows
                    // "ABC".
                    if (PermissionToShowCodes || String.IsNullOrWhiteSpace(_GIAI) || _setCheckingStatus == SetCheckingItemStatusEnum.CheckedItem)
                    {
                        return _GIAI;
                    }
                    return "Marked"; 
                }
                set
                {
                    // Writes the same backing field as GIAI, so both names are raised.
                    if (_GIAI != value)
                    {
                        _GIAI = value;
                        RaisePropertyChanged(() => this.GIAIMaskable);
                        RaisePropertyChanged(() => this.GIAI);
                        
                    }
                }
            }

            public String GIAI
            {
                get { return _GIAI; }
                set
                {
                    if (_GIAI != value)
                    {
                        _GIAI = value;
                        RaisePropertyChanged(() => this.GIAI);
                        RaisePropertyChanged(() => this.GIAIMaskable);
                    }
                }
            }

            public String BatchNo
            {
                get { return _BatchNo; }
                set
                {
                    if (_BatchNo != value)
                    {
                        _BatchNo = value;
                        RaisePropertyChanged(() => this.BatchNo);
                    }
                }
            }

            public Int32 MissingQuantity
            {
                get { return _missingQuantity; }
                set
                {
                    if (_missingQuantity != value)
                    {
                        _missingQuantity = value;
                        RaisePropertyChanged(() => this.MissingQuantity);
                    }
                }
            }

            public Guid StockId
            {
                get { return _stockId; }
                set
                {
                    if (_stockId != value)
                    {
                        _stockId = value;
                        RaisePropertyChanged(() => this.StockId);
                    }
                }
            }

            public Boolean HasImage
            {
                get { return _hasImage; }
                set
                {
                    if (_hasImage != value)
                    {
                        _hasImage = value;
                        RaisePropertyChanged(() => this.HasImage);
                    }
                }
            }

            public IList<MediaFileDTO> StockImages
            {
                get { return _stockImages; }
                set
                {
                    // Swapping in a new list, as the thumbnail fetch does, raises a change; adding
                    // to the existing list does not.
                    if (_stockImages != value)
                    {
                        _stockImages = value;
                        RaisePropertyChanged(() => this.StockImages);
                    }
                }
            }
        }

        #endregion // ItemViewModel
    }
}
