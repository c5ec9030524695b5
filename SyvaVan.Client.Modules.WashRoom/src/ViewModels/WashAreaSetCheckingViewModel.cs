/*
 * Drives the wash-area set-checking screen, where an operator scans each coded item of a pack to
 * confirm it is present, marks items missing, and then finishes, leaves pending or cancels the
 * check. The pack DTO arrives through the popup region context in OnNavigatedToView, and
 * InitViewData builds one ItemViewModel per pack item. Scans, missing-quantity edits and
 * supervisor overrides update both the ItemViewModel and the matching DTO item, so the saved Model
 * matches the screen. Save sends the whole pack to the server and navigates back, publishing the
 * result when another function opened the screen. Pack and stock images load through chained
 * server requests into one shared image list and a single selected image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Util;
using System.Windows.Media;
using System.Text;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Exported for MEF under its interface. KeepAlive is false, so the region drops the view once
    /// it is navigated away from, and each visit rebuilds state in InitViewData.
    /// </summary>
    [Export(typeof(IWashAreaSetCheckingViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class WashAreaSetCheckingViewModel : EditableViewModel<PackFullDTO>, IWashAreaSetCheckingViewModel
    {
        #region Private Declarations

        private DelegateCommand _cancelSetCheckingCommand;
        private DelegateCommand _finishSetCheckingCommand;
        private DelegateCommand _pendingSetCheckingCommand;
        private DelegateCommand _viewSetImageCommand;
        private DelegateCommand _setItemMissingCommand;
        private DelegateCommand _showHideCodeCommand;
        private DelegateCommand _showPackImagesCommand;
        /// <summary>
        /// One row per pack item, built in InitViewData in SortOrder. Scans are matched against
        /// these rows, and CanFinishSetChecking inspects their statuses.
        /// </summary>
        private ObservableCollection<ItemViewModel> _checkingItems;
        private DelegateCommand _scanCommand;
        private string _scannedCode;
        private ScanStatusEnum? _scanStatus;                 // Determines the mode of the Scanner image
        private string _scanInformation;
        private ItemViewModel _selectedItem;
        private bool _isScanFocused;
        private string _code;
        /// <summary>
        /// Images currently bound to the viewer. The list holds either the pack images or the
        /// selected item's stock images, and each view method clears and refills it.
        /// </summary>
        private ObservableCollection<MediaFileDTO> _imageList;
        /// <summary>
        /// Pack-level thumbnails fetched once per navigation. They are kept apart from _imageList
        /// so the viewer can switch back to them after showing stock images.
        /// </summary>
        private IList<MediaFileDTO> _packImageList;
        private MediaFileDTO _selectedImage;
        private ImageSource _image;
        private string _imageNotes;
        private bool _isStretchChecked;
        private bool _isProportionalChecked;
        private Stretch _imageStretchMode;
        /// <summary>
        /// Raised by SetItemMissing to ask for a missing quantity and reason through a
        /// SetCheckingEditQuantityParams payload.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        /// <summary>
        /// Raised when finishing with unchecked items, to collect a supervisor user name and
        /// reason.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _supervisorOverrideRequest;
        /// <summary>
        /// Name of the calling function read from navigation context. When it is set, leaving
        /// pending is not offered, and cancel or save publish a pack result back to the caller.
        /// </summary>
        private String _fromFunction;
        private bool _GIAIcodesAreMasked;         // Determines whether GIAI codes are masked
        #endregion

        #region Constructor

        [ImportingConstructor]
        public WashAreaSetCheckingViewModel()
        {
            // Only the missing and pack-image commands have CanExecute predicates, so these two
            // are the ones whose RaiseCanExecuteChanged calls matter.
            _setItemMissingCommand = new DelegateCommand(SetItemMissing, CanSetItemMissing);
            _cancelSetCheckingCommand = new DelegateCommand(CancelSetChecking);
            _finishSetCheckingCommand = new DelegateCommand(FinishSetChecking);
            _pendingSetCheckingCommand = new DelegateCommand(PendingSetChecking);
            _scanCommand = new DelegateCommand(CheckPackItem);
            _viewSetImageCommand = new DelegateCommand(DocumentAssist);
            _showHideCodeCommand = new DelegateCommand(ShowHideCode);
            _showPackImagesCommand = new DelegateCommand(ShowPackImages, CanShowPackImages);

            _editQuantityRequest = new InteractionRequest<Confirmation>();
            _supervisorOverrideRequest = new InteractionRequest<Confirmation>(); 

            _checkingItems = new ObservableCollection<ItemViewModel>();

            ScannedCodeValidated = new InteractionRequest<Notification>();

            // This is only the starting value. InitViewData replaces it with the negation of the
            // operator's ShowMarkedCode permission.
            _GIAIcodesAreMasked = true;                 //## Default to true

        }

        #endregion

        #region View-Model Properties

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }
        public ICommand SetItemMissingCommand
        {
            get { return _setItemMissingCommand; }
        }
        public ICommand FinishSetCheckingCommand
        {
            get { return _finishSetCheckingCommand; }
        }
        public ICommand CancelSetCheckingCommand
        {
            get { return _cancelSetCheckingCommand; }
        }
        public ICommand PendingSetCheckingCommand
        {
            get { return _pendingSetCheckingCommand; }
        }
        public ICommand ViewSetImageCommand
        {
            get { return _viewSetImageCommand; }
        }
        public ICommand ShowHideCodeCommand
        {
            get { return _showHideCodeCommand; }
        }
        public ICommand ShowPackImagesCommand
        {
            get { return _showPackImagesCommand; }
        }
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        /// <summary>
        /// Read from settings each time the binding asks, not cached.
        /// </summary>
        public bool IsAssistAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.IsImageDocumentAssistAllowed); }
        }
        public bool IsLeavePendingAllowed
        {
            // Leaving pending is offered only when the screen was not opened from another
            // function, which is the same test PendingSetChecking applies.
            get { return string.IsNullOrEmpty(_fromFunction); }
        }
        public Boolean IsShowHideCodeVisible
        {
            // The toggle is shown only to operators without the ShowMarkedCode permission. Those
            // are the operators who start masked and must pass an operator scan to unmask.
            get { return !AuthorizationService.HasPermission(PermissionEnum.ShowMarkedCode); }
        }

        /// <summary>
        /// Scanner input. The authorization service may rewrite the raw value and ask for
        /// auto-enter, so a scanner suffix can trigger the scan without a key press.
        /// </summary>
        public string ScannedCode
        {
            get { return _scannedCode; }
            set 
            {
                if (_scannedCode != value)
                {
                    // The modifier runs only when the incoming text differs from the stored one.
                    // The rewritten code, not the raw value, is what gets stored and matched.
                    ScanValueModifierResult modifierResult = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = modifierResult.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    if (modifierResult.IsAutoEnter)
                        DoScan.Execute(null);
                }
            }
        }

        /// <summary>
        /// Getters fall back to an empty string when no Model is loaded. Setters write straight
        /// through to the Model and expect it to be present.
        /// </summary>
        public string PackCode
        {
            get
            {
                if (Model != null)
                    return Model.UniqueCode;
                else
                    return string.Empty;
            }
            set
            {
                if (Model.UniqueCode != value)
                {
                    Model.UniqueCode = value;
                    RaisePropertyChanged(() => PackCode);
                }
            }
        }

        public string PackUserCode
        {
            get
            {
                if (Model != null)
                    return Model.UserCode;
                else
                    return string.Empty;
            }
            set
            {
                if (Model.UserCode != value)
                {
                    Model.UserCode = value;
                    RaisePropertyChanged(() => PackUserCode);
                }
            }
        }
        public string PackDescription
        {
            get
            {
                if (Model != null)
                    return Model.Description;
                else
                    return string.Empty;
            }
            set
            {
                if (Model.Description != value)
                {
                    Model.Description = value;
                    RaisePropertyChanged(() => PackDescription);
                }
            }
        }

        public string Code
        {
            get { return _code; }
            set
            {
                if (_code != value)
                {
                    _code = value;
                    RaisePropertyChanged(() => Code);
                }
            }
        }

        public ObservableCollection<ItemViewModel> CheckingItems
        {
            get { return _checkingItems; }
            set
            {
                if (_checkingItems != value)
                {
                    _checkingItems = value;
                    RaisePropertyChanged(() => CheckingItems);
                }
            }
        }

        /// <summary>
        /// Selecting a row refreshes both guarded commands and loads that item's stock images.
        /// Clearing the selection leaves the current images in place.
        /// </summary>
        public ItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    // CanSetItemMissing and CanShowPackImages both read SelectedItem, so both
                    // commands must re-evaluate whenever it changes.
                    _setItemMissingCommand.RaiseCanExecuteChanged();
                    _showPackImagesCommand.RaiseCanExecuteChanged();
                    if (_selectedItem != null)
                        ViewStockImages();
                }
            }
        }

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
        public ObservableCollection<MediaFileDTO> ImageList
        {
            get { return _imageList; }
        }
        public ImageSource Image
        {
            get { return _image; }
            set
            {
                _image = value;
                RaisePropertyChanged(() => Image);
            }
        }
        public string ImageNotes
        {
            get { return _imageNotes; }
            set
            {
                _imageNotes = value;
                RaisePropertyChanged(() => ImageNotes);
            }
        }
        /// <summary>
        /// Stretch and Proportional act as a pair of radio options. Only a true value changes
        /// ImageStretchMode, and clearing either flag leaves the mode as it was.
        /// </summary>
        public bool IsStretchChecked
        {
            get { return _isStretchChecked; }
            set
            {
                _isStretchChecked = value;
                if (value)
                {
                    ImageStretchMode = Stretch.Fill;
                }
                RaisePropertyChanged(() => IsStretchChecked);
            }
        }
        public bool IsProportionalChecked
        {
            get { return _isProportionalChecked; }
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
        public Stretch ImageStretchMode
        {
            get { return _imageStretchMode; }
            set
            {
                _imageStretchMode = value;
                RaisePropertyChanged(() => ImageStretchMode);
            }
        }
        #endregion

        #region Private Methods

        private bool CanCancelSetChecking()
        {
            return true;
        }
        
        /// <summary>
        /// Confirms before leaving without saving. When another function opened the screen, the
        /// dialog warns that the item cannot be added there until checked.
        /// </summary>
        private void CancelSetChecking()
        {
            if (!CanCancelSetChecking())
                throw new InvalidOperationException();

            String question = "Are you sure you wish to cancel Set Checking?";

            if (!String.IsNullOrEmpty(_fromFunction))
            {
                question += Environment.NewLine + Environment.NewLine + "You cannot add this Item to " + _fromFunction + " until it is set checked";
            }

            RaiseConfirmInteractionRequest("Cancel Set Checking", question, (c) =>
            {
                if (c)
                {
                    if (!String.IsNullOrEmpty(_fromFunction))
                    {
                        // Publishing null tells the calling function that no set-checked pack is
                        // coming back. Save publishes the saved pack on this same event.
                        EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                    }
                    GoBack();
                }
            });
        }

        /// <summary>
        /// Matches the scan against GIAI, user code or batch number of each row, and the first row
        /// in sort order wins. An empty scan or no match goes to the failure path.
        /// </summary>
        private void CheckPackItem()
        {
            ItemViewModel checkedItem = string.IsNullOrEmpty(ScannedCode) ? null : CheckingItems.FirstOrDefault(x => x.GIAI == ScannedCode || x.UserCode == ScannedCode || x.BatchNo == ScannedCode);

            if (checkedItem != null)
            {
                PassScanValidation(checkedItem);
            }
            else
            {
                FailScanValidaiton();
            }
        }

        /// <summary>
        /// Marks the matched row checked and clears the scan box. The scanned text is copied into
        /// Code first so the last scanned value stays on screen.
        /// </summary>
        private void PassScanValidation(ItemViewModel checkedItem)
        {
            ScanStatus = ScanStatusEnum.Success;
            SoundPlayerService.PlaySound("Success.wav");
            ScanInformation = "Scanned Item Checked";
            Code = ScannedCode;
            ScannedCode = null;

            // Single expects exactly one DTO item with the row's Id. That holds because each row
            // was built from a Model item in InitViewData.
            var modelItem = Model.Items.Single(x => x.Id == checkedItem.Id);

            // Scanning an item that was marked missing means it turned up. Every repair record
            // still open (no ReturnDate) is closed with the current time and a reason, and the
            // missing count is reset on both the DTO and the row.
            if (checkedItem.SetCheckingStatus == SetCheckingItemStatusEnum.IsMissing)
            {
                foreach (var repairService in modelItem.ItemRepairService)
                {
                    if (repairService.ReturnDate == null)
                    {
                        repairService.ReturnDate = DateTime.Now;
                        repairService.ReturnReason = "Scanned in Wash Area Set Checking";
                    }
                }

                modelItem.MissingQuantity = 0;
                checkedItem.MissingQuantity = 0;
                // Missing quantity just went to zero, so the set-missing command may become
                // available again for this row.
                _setItemMissingCommand.RaiseCanExecuteChanged();
            }

            // Any scanned row ends up checked, including one that was missing. The status is
            // copied to the DTO so Save carries it.
            checkedItem.SetCheckingStatus = SetCheckingItemStatusEnum.IsChecked;
            modelItem.SetCheckingStatus = SetCheckingItemStatusEnum.IsChecked;
        }

        /// <summary>
        /// Signals a failed scan with sound and status, then refocuses the scanner through the
        /// notification and IsScanFocused. It then asks the server where the scanned code belongs.
        /// </summary>
        private void FailScanValidaiton()
        {
            ScanStatus = ScanStatusEnum.Failure;
            SoundPlayerService.PlaySound("Failure.wav");
            Code = ScannedCode;
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;

            GetItemCorrectLocation(ScannedCode);
        }

        /// <summary>
        /// The parameter shadows the ScannedCode property, and the value passed in is what is
        /// looked up. For a found entity, the locate popup opens with it as context, tagged as an
        /// item result from the wash area.
        /// </summary>
        private void GetItemCorrectLocation(String ScannedCode)
        {
            DataService.DispatchRequest<GetLocatePackItemRequest, LocatePackItemSearchResponse>
                (new GetLocatePackItemRequest { EntityCode = ScannedCode }, (response) =>
                {
                    if (response.IsSuccess && response.Entity != null)
                    {
                        ScanInformation = "Content not found in this Item";
                        UriQuery navigationParameters = new UriQuery();

                        navigationParameters.Add("LocateResultType", LocateResultTypeEnum.ItemResult.ToString());
                        navigationParameters.Add("ScannedArea", ScannedAreaEnum.WashArea.ToString());


                        NavigateToView("PopupRegion", "LocateItemView", navigationParameters, response.Entity);

                    }
                    else
                    {
                        ScanInformation = "Item does not exist ";
                    }
                });
        }

        
        /// <summary>
        /// Available only while some units remain unaccounted for. For example, Quantity 3 with
        /// MissingQuantity 3 disables it.
        /// </summary>
        private bool CanSetItemMissing()
        {
            return SelectedItem != null && SelectedItem.MissingQuantity != SelectedItem.Quantity;
        }

        private void SetItemMissing()
        {
            // Offers the remaining quantity as the maximum. For example, Quantity 5 with
            // MissingQuantity 2 offers 3.
            _editQuantityRequest.Raise(new Confirmation { Title = "Missing Quantity", Content = new SetCheckingEditQuantityParams { Quantity = (int)(SelectedItem.Quantity - SelectedItem.MissingQuantity) } }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    SetCheckingEditQuantityParams entity = (SetCheckingEditQuantityParams)confirmation.Content;
                    // A confirmed dialog with zero selected still records one missing unit.
                    if (entity.SelectedQuantity == 0) { entity.SelectedQuantity = 1; }
                    SetPackItemMissing(SelectedItem, entity.SelectedQuantity, entity.Reason, null);
                }
            });
        }

        /// <summary>
        /// Adds qtyMissing to the row's missing count, marks the row missing, and mirrors both
        /// values onto the matching DTO item. It then rebuilds that item's repair list as the
        /// existing records followed by one new wash-area record per missing unit.
        /// </summary>
        private void SetPackItemMissing(ItemViewModel stock, int qtyMissing, String reason, Guid? supervisorId)
        {
            stock.MissingQuantity = stock.MissingQuantity + qtyMissing;
            _setItemMissingCommand.RaiseCanExecuteChanged();

            stock.SetCheckingStatus = SetCheckingItemStatusEnum.IsMissing;

            foreach (var item in Model.Items)
            {
                if (item.Id == stock.Id)
                {
                    item.SetCheckingStatus = stock.SetCheckingStatus;
                    item.MissingQuantity = stock.MissingQuantity;

                    PackRepairServiceDTO repairService = new PackRepairServiceDTO
                    {
                        Id = Guid.Empty,
                        Type = RepairServiceTypeEnum.WashAreasetCheck,
                        Reason = reason,
                        SentDate = DateTime.Now
                    };

                    // A supervisor id is passed only from SetSupervisorOverride. It flags the
                    // record as an override and stores the supervisor as the sending operator.
                    // SetItemMissing passes null.
                    if (supervisorId != null)
                    {
                        repairService.SupervisorOverride = true;
                        repairService.SentOperatorId = supervisorId.Value;
                    }

                    List<PackRepairServiceDTO> repairServices = new List<PackRepairServiceDTO>();

                    if (item.ItemRepairService.Count > 0)
                    {
                        foreach (var repair in item.ItemRepairService)
                        {
                            repairServices.Add(repair);
                        }
                    }

                    // The new record is appended once per missing unit. For example, qtyMissing 2
                    // with one existing record gives a list of three.
                    if (qtyMissing > 0)
                        for (int i = 1; i <= qtyMissing; i++)
                        {
                            repairServices.Add(repairService);
                        }

                    item.ItemRepairService = repairServices;
                    break;
                }
            }
        }

        /// <summary>
        /// Finishing is blocked only by rows still NotChecked. NotApplicable, IsMissing and
        /// IsChecked rows all pass, and an empty list passes too.
        /// </summary>
        private bool CanFinishSetChecking()
        {
            for (int i = 0; i < CheckingItems.Count; i++)
            {
                if (CheckingItems[i].SetCheckingStatus == SetCheckingItemStatusEnum.NotChecked)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// When rows remain unchecked, the call routes into the supervisor override flow instead of
        /// saving.
        /// </summary>
        private void FinishSetChecking()
        {
            if (!CanFinishSetChecking())
            {
                CheckSupervisorOverride();
                return;
            }

            Model.SetCheckingStatus = SetCheckingPackStatusEnum.Finished;
            Save();
        }

        /// <summary>
        /// Saves with Pending status so the check can be resumed later. The call does nothing when
        /// another function opened the screen.
        /// </summary>
        private void PendingSetChecking()
        {
            if (string.IsNullOrEmpty(_fromFunction))
            {
                Model.SetCheckingStatus = SetCheckingPackStatusEnum.Pending;
                Save();
            }
        }

        /// <summary>
        /// Needs both loaded pack thumbnails and a selected row. The command is meant for switching
        /// from a row's stock images back to the pack images.
        /// </summary>
        private bool CanShowPackImages()
        {
            if (_packImageList == null || SelectedItem == null)
                return false;

            return _packImageList.Any();
        }

        private void ShowPackImages()
        {
            if (!CanShowPackImages())
                return;

            // Clearing the selection first stops the SelectedItem setter from reloading stock
            // images and disables this command until a row is picked again.
            SelectedItem = null;
            _showPackImagesCommand.RaiseCanExecuteChanged();

            ViewPackImages();

        }

        /// <summary>
        /// Appends the server's pack thumbnails to _packImageList and shows them. The command state
        /// is refreshed whether or not the request succeeded.
        /// </summary>
        private void GetPackImageThumbnails()
        {
            DataService.DispatchRequest<GetPackImagesThumbnailRequest, MediaFileListResponse>(
                new GetPackImagesThumbnailRequest { PackId = Model.PackId }, (response) =>
                {
                    if (response.IsSuccess)
                    {
                        foreach (var image in response.Entity.MediaFiles)
                        {
                            _packImageList.Add(image);
                        }

                        ViewPackImages();
                    }
                    _showPackImagesCommand.RaiseCanExecuteChanged();
                });
        }

        /// <summary>
        /// Fetches the full-size pack image for the current selection and stores it on that
        /// MediaFileDTO. IsThumbnailImage becomes false, so the GetSelectedImage call that follows
        /// renders it through ViewImage rather than fetching again.
        /// </summary>
        private void GetPackFullSizeImage()
        {
            DataService.DispatchRequest<GetPackImageRequest, GetPackImageResponse>(
                new GetPackImageRequest { EntityId = SelectedImage.Id, IgnoreResizeOption = false }, (response) =>
                {
                    if (response.Entity != null)
                    {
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

        /// <summary>
        /// Shows the pack images and selects the default one, or the first when none is default.
        /// The SelectedImage setter then loads or renders it.
        /// </summary>
        private void ViewPackImages()
        {
            _imageList.Clear();
            Image = null;

            foreach (var image in _packImageList)
            {
                _imageList.Add(image);
            }

            RaisePropertyChanged(() => ImageList);

            var defImage = _imageList.FirstOrDefault(x => x.IsDefault == true);
            if (defImage != null)
            {
                SelectedImage = defImage;
            }
            else
            {
                SelectedImage = _imageList.FirstOrDefault();
            }
            RaisePropertyChanged(() => SelectedImage);
        }


        /// <summary>
        /// Requests the default image for one stock id and adds it to the row. Any other image ids
        /// in the response are then fetched one by one.
        /// </summary>
        private void GetStockDefaultImage(ItemViewModel setItem)
        {
            DataService.DispatchRequest<GetStockDefaultImageRequest, GetDocumentImageResponse>(
                new GetStockDefaultImageRequest { StockIdList = new List<Guid> { setItem.StockId } }, (response) =>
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

        /// <summary>
        /// Sends one background request per image id. Each successful image is appended to the row
        /// in the order the responses arrive.
        /// </summary>
        private void GetAdditionalStockImages(ItemViewModel setItem, List<Guid> additionalImageIds)
        {
            if (additionalImageIds == null || !additionalImageIds.Any())
                return;

            foreach (Guid imageId in additionalImageIds)
            {
                DataService.DispatchRequest<GetStockMediaImageRequest, GetDocumentImageResponse>(true,
                    new GetStockMediaImageRequest { ImageId = imageId, IgnoreResizeOption = false }, (response) =>
                    {
                        if (response.IsSuccess && response.Entity != null)
                        {
                            setItem.StockImages.Add(response.Entity);
                        }
                    });
            }
        }

        /// <summary>
        /// Fetches stock thumbnails only for a row that has images assigned but none loaded yet. A
        /// success replaces the row's list instead of adding to it.
        /// </summary>
        private void GetStockImageThumbnails(ItemViewModel itemData, bool isBackground)
        {
            if (itemData.HasImage && !itemData.StockImages.Any())
            {
                DataService.DispatchRequest<GetStockImagesThumbnailRequest, MediaFileListResponse>(isBackground,
                    new GetStockImagesThumbnailRequest { StockId = itemData.StockId }, (response) =>
                    {
                        if (response.IsSuccess)
                        {
                            itemData.StockImages = response.Entity.MediaFiles;
                        }
                    });
            }
        }

        /// <summary>
        /// Stock counterpart of GetPackFullSizeImage. It writes the full-size stream onto the
        /// selected image and clears its thumbnail flag before rendering.
        /// </summary>
        private void GetStockFullSizeImage()
        {
            DataService.DispatchRequest<GetStockImageRequest, GetStockImageResponse>(
                new GetStockImageRequest { EntityId = SelectedImage.Id, IgnoreResizeOption = false }, (response) =>
                {
                    if (response.Entity != null)
                    {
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
        /// <summary>
        /// Shows the selected row's stock images, fetching thumbnails first if the row has none. It
        /// picks the default image, or else the first, the same way ViewPackImages does.
        /// </summary>
        private void ViewStockImages()
        {
            if (SelectedItem != null)
            {
                _imageList.Clear();
                Image = null;

                if (SelectedItem.HasImage)
                {
                    if (!SelectedItem.StockImages.Any())
                    {
                        GetStockImageThumbnails(SelectedItem, false);
                    }

                    foreach (var image in SelectedItem.StockImages)
                    {
                        _imageList.Add(image);
                    }

                    RaisePropertyChanged(() => ImageList);

                    var defImage = _imageList.FirstOrDefault(x => x.IsDefault == true);
                    if (defImage != null)
                    {
                        SelectedImage = defImage;
                    }
                    else
                    {
                        SelectedImage = _imageList.FirstOrDefault();
                    }
                    RaisePropertyChanged(() => SelectedImage);
                }
                else {
                    // Rows without an assigned stock image get a text note in place of an image.
                    // The image list stays empty and Image stays null.
                    ImageNotes = "NO IMAGE FOR ITEM";
                }
            }
        }
        
        /// <summary>
        /// Changing the selection immediately loads or renders the image before notifying the view.
        /// </summary>
        public MediaFileDTO SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                if (_selectedImage != value)
                {
                    _selectedImage = value;
                    GetSelectedImage();
                    RaisePropertyChanged(() => SelectedImage);
                }
            }
        }
        /// <summary>
        /// Clears the displayed image, then either renders a full-size image or fetches one for a
        /// thumbnail. Any source other than Pack is treated as a stock image.
        /// </summary>
        public void GetSelectedImage()
        {
            Image = null;
            if (SelectedImage != null)
            {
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
                    ViewImage();
            }
        }

        /// <summary>
        /// Builds the bitmap from the stored stream and composes the notes. A default banner and a
        /// resize notice come first when they apply, followed by the image's own note; for example,
        /// a resized non-default image shows only the resize notice and then the note.
        /// </summary>
        public void ViewImage()
        {
            if (SelectedImage == null)
                return;

            Image = ImageDocumentHelper.GetBitmapImage(SelectedImage.FileStream);
            RaisePropertyChanged(() => Image);
            StringBuilder strBuilder = new StringBuilder();
            if (SelectedImage.IsDefault == true)
            {
                strBuilder.AppendFormat("This is the default image{0}{0}", Environment.NewLine);
            }

            if (SelectedImage.IsImageResized == true)
            {
                strBuilder.AppendFormat("Note - this image has been resized from the original{0}View the full sized image using Media Viewer{0}{0}", Environment.NewLine);
            }

            strBuilder.Append(SelectedImage.Note);
            ImageNotes = strBuilder.ToString();
            
        }

        /// <summary>
        /// Opens the image document assist popup for this pack, identified by PackId.
        /// </summary>
        private void DocumentAssist()
        {
            UriQuery navigationParameters = new UriQuery();
            navigationParameters.Add("id", Model.PackId.ToString());
            NavigateToView("PopupRegion", "ImageDocumentAssistView", navigationParameters, null);
        }

        /// <summary>
        /// The getter also pushes the current mask state onto every row, so raising a change for
        /// this label is how rows get re-masked or unmasked when the binding re-reads it.
        /// </summary>
        public String ShowHideCodeLabel
        {
            get
            {
                if (_GIAIcodesAreMasked)
                {
                    foreach (ItemViewModel item in CheckingItems)
                    {
                        item.PermissionToShowCodes = false;
                    }
                    return "Show Codes";
                }
                else
                {
                    foreach (ItemViewModel item in CheckingItems)
                    {
                        item.PermissionToShowCodes = true;
                    }
                    return "Hide Codes";
                }
            }
        }

        /// <summary>
        /// Hiding codes again needs no check, and the branch leaves the codes masked. Unmasking
        /// requires an operator scan with the ShowMarkedCode permission.
        /// </summary>
        private void ShowHideCode()
        {
            if (_GIAIcodesAreMasked == false)
            {
                _GIAIcodesAreMasked = (_GIAIcodesAreMasked == true) ? false : true;
                RaisePropertyChanged(() => ShowHideCodeLabel);
            }
            else
            {
                CheckOperator();
            }
        }

        /// <summary>
        /// Listens for a cancelled operator scan and asks the authorization service for an operator
        /// holding ShowMarkedCode. An authorised result flips the mask and refreshes the label, and
        /// a refusal shows an access-denied notice.
        /// </summary>
        private void CheckOperator()
        {
            EventAggregator.GetEvent<OperatorScanCancelledEvent>().Subscribe(OnOperatorCancelled);

            OperatorRequirements opCheckReq = new OperatorRequirements
            {
                PermissionsRequired = new PermissionEnum[] { PermissionEnum.ShowMarkedCode },
                Callback = (bool authorised) =>
                {
                    if (authorised)
                    {
                        _GIAIcodesAreMasked = (_GIAIcodesAreMasked == true) ? false : true;
                        RaisePropertyChanged(() => ShowHideCodeLabel);
                    }
                    else
                    {
                        string message = "You do not have sufficient permission to show marked items";
                        RaiseNotificationRequest("Access Denied", message, "OK");
                    }
                }
            };

            AuthorizationService.RaiseOperatorScanRequest(opCheckReq);
        }
        /// <summary>
        /// Removes its own subscription once a cancellation arrives.
        /// </summary>
        private void OnOperatorCancelled(object obj)
        {
            EventAggregator.GetEvent<OperatorScanCancelledEvent>().Unsubscribe(OnOperatorCancelled);
        }
        /// <summary>
        /// Opens the override dialog and passes its contents to validation only when the dialog is
        /// confirmed.
        /// </summary>
        private void CheckSupervisorOverride()
        {
            SupervisorOverride((confirm) =>
            {
                if (confirm.Confirmed)
                {
                    ValidateSupervisorOverride((WashAreaSetCheckingOverrideParams)confirm.Content);
                }
            });
        }

        /// <summary>
        /// The dialog starts with empty user and reason, and the confirmation is handed straight to
        /// the caller.
        /// </summary>
        private void SupervisorOverride(Action<Confirmation> callback)
        {
            _supervisorOverrideRequest.Raise(new Confirmation { Title = "Supervisor Override required", Content = new WashAreaSetCheckingOverrideParams { Reason = string.Empty, User = string.Empty } },
                (vm) =>
                {
                    callback(vm);
                });
        }

        /// <summary>
        /// Both user and reason must be filled in. The server is then asked whether that user name
        /// holds the override permission; no password is sent, only the user name.
        /// </summary>
        private void ValidateSupervisorOverride(WashAreaSetCheckingOverrideParams details)
        {
            if (string.IsNullOrEmpty(details.User) || string.IsNullOrEmpty(details.Reason))
            {
                RaiseNotificationRequest("Missing Information", "Both fields must be completed for override");
                return;
            }

            CheckOperatorPermissionRequest request = new CheckOperatorPermissionRequest()
            {
                ReferenceCode = PermissionEnum.OverrideWashAreaSetCheckingRequirements,
                Credentials = new OperatorScanCredentialsDTO
                {
                    Username = details.User,
                }
            };

            DataService.DispatchRequest<CheckOperatorPermissionRequest, CheckOperatorPermissionResponse>(request, (response) =>
            {
                SetSupervisorOverride(response, details.Reason);
            });
        }

        /// <summary>
        /// On approval, every still-unchecked row is marked missing for all its remaining units
        /// under the supervisor's id, and the pack is then finished and saved. For example,
        /// Quantity 4 and MissingQuantity 1 records 3 more missing.
        /// </summary>
        private void SetSupervisorOverride(CheckOperatorPermissionResponse response, String reason)
        {
            if (response.IsAuthorised)
            {

                foreach (ItemViewModel stock in CheckingItems)
                {
                    if (stock.SetCheckingStatus == SetCheckingItemStatusEnum.NotChecked)
                    {
                        SetPackItemMissing(stock, (stock.Quantity - stock.MissingQuantity), reason, response.OperatorId);
                    }
                }
                Model.SetCheckingStatus = SetCheckingPackStatusEnum.Finished;
                Save();
            }
            else
            {
                RaiseNotificationRequest("Override request", "Operator Does Not Have Permission To Override Request");
            }
        }

        /// <summary>
        /// Sends the whole Model, whatever status it was given. A failure shows the reason and
        /// stays on screen. A success publishes the saved pack to a calling function, if there is
        /// one, and navigates back.
        /// </summary>
        public override void Save()
        {
            DataService.DispatchRequest<WashAreaSetCheckingRequest, PackResponse>
                (new WashAreaSetCheckingRequest { Entity = Model }, (response) =>
            {
                if (!response.IsSuccess)
                {
                    RaiseNotificationRequest("Save failed", response.FailureReason);
                    return;
                }

                if (!string.IsNullOrEmpty(_fromFunction))
                {
                    EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(response.Entity);
                }

                GoBack();
            });
        }
        #endregion

        #region Override methods

        /// <summary>
        /// Nothing is built here because the Model comes from the popup region context in
        /// OnNavigatedToView.
        /// </summary>
        protected override void CreateDefaultModel()
        {

        }
        /// <summary>
        /// Resets scan state and images, then builds the rows. A fresh _imageList and
        /// _packImageList are created on each call.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            IsProportionalChecked = true;

            CheckingItems.Clear();
            this.ScannedCode = string.Empty;
            this.ScanInformation = string.Empty;
            Code = string.Empty;
            ScanStatus = null;

            Image = null;
            ImageNotes = string.Empty;
            
            _imageList = new ObservableCollection<MediaFileDTO>();
            RaisePropertyChanged(() => ImageList);
            _packImageList = new List<MediaFileDTO>();


            // Operators with ShowMarkedCode start with codes visible, and others start masked.
            _GIAIcodesAreMasked = !AuthorizationService.HasPermission(PermissionEnum.ShowMarkedCode);

            foreach (var item in Model.Items.OrderBy(x => x.SortOrder))
            {
                ItemViewModel newItem = new ItemViewModel(item.Id);
                newItem.Description = item.StockDescription;
                newItem.Quantity = (int)item.Quantity;
                newItem.UserCode = item.StockUserCode;
                newItem.Type = item.StockItemTypeDescription;
                newItem.GIAI = item.GIAI;
                newItem.BatchNo = item.BatchNumber;
                newItem.HasImage = item.IsStockImageAssigned;
                if (item.MissingQuantity != null)
                    newItem.MissingQuantity = (int)item.MissingQuantity;

                // A stored status wins. Otherwise a positive missing count means IsMissing, a GIAI
                // means the row must be scanned, and rows without a GIAI are NotApplicable and
                // never block finishing.
                if (item.SetCheckingStatus != null)
                {
                    newItem.SetCheckingStatus = item.SetCheckingStatus.Value;
                }
                else if (newItem.MissingQuantity > 0)
                {
                    newItem.SetCheckingStatus = SetCheckingItemStatusEnum.IsMissing;
                }
                else if (!string.IsNullOrWhiteSpace(item.GIAI))
                {
                    newItem.SetCheckingStatus = SetCheckingItemStatusEnum.NotChecked;
                }
                else
                {
                    newItem.SetCheckingStatus = SetCheckingItemStatusEnum.NotApplicable;
                }

                // Default stock images are requested only when the item has both a stock id and an
                // assigned image. Otherwise StockId stays empty.
                if (item.StockId != null && item.IsStockImageAssigned == true)
                {
                    newItem.StockId = item.StockId.Value;
                    GetStockDefaultImage(newItem);
                }

                newItem.PermissionToShowCodes = _GIAIcodesAreMasked == true ? false : true;
                RaisePropertyChanged(() => ShowHideCodeLabel);

                CheckingItems.Add(newItem);
            }

        }

        /// <summary>
        /// The Model and _fromFunction are read before the base navigation call. Pack thumbnails
        /// are fetched only when the pack has images assigned.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            this.Title = "Set Checking";
            Model = RegionManager.Regions["PopupRegion"].Context as PackFullDTO;

            _fromFunction = this.GetValueFromContext("FromFunction");

            RaisePropertyChanged(() => IsLeavePendingAllowed);
            base.OnNavigatedToView(navigationContext, callback);

            if (Model.IsImageAssigned == true)
            {
                GetPackImageThumbnails();
            }
        }

        /// <summary>
        /// Coming back from a popup such as the locate view re-raises the scan notification and
        /// puts focus back on the scanner.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);
            ScannedCodeValidated.Raise(new Notification());

            IsScanFocused = true;
        }
        #endregion

        #region IDialogRequestAware Members

        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        #endregion

        public IInteractionRequest SupervisorOverrideRequest
        {
            get { return _supervisorOverrideRequest; }
        }

        #region Nested Types

        /// <summary>
        /// One displayed pack item with its check status, quantities and codes. It controls whether
        /// the GIAI is shown or replaced by a placeholder.
        /// </summary>
        public sealed class ItemViewModel : NotificationObject
        {
            private Guid _id;
            public ItemViewModel(Guid Id)
            {
                _id = Id;
                _stockImages = new List<MediaFileDTO>();
            }
            public Guid Id
            {
                get { return _id; }
            }
            private string _type;
            public string Type
            {
                get { return _type; }
                set
                {
                    if (_type != value)
                    {
                        _type = value;
                        RaisePropertyChanged(() => Type);
                    }
                }
            }

            private SetCheckingItemStatusEnum _setCheckingStatus;
            public SetCheckingItemStatusEnum SetCheckingStatus
            {
                get { return _setCheckingStatus; }
                set
                {
                    if (_setCheckingStatus != value)
                    {
                        _setCheckingStatus = value;
                        // Masking depends on status, because a checked row always reveals its
                        // GIAI, so the masked text is refreshed too.
                        RaisePropertyChanged(() => this.SetCheckingStatus);
                        RaisePropertyChanged(() => GIAIMaskable);
                    }
                }
            }

            private String _userCode;
            public string UserCode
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
            private string _description;
            public string Description
            {
                get { return _description; }
                set
                {
                    if (_description != value)
                    {
                        _description = value;
                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            private int _quantity;
            public int Quantity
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

            private bool _canShowGIAI;

            /// <summary>
            /// Set from ShowHideCodeLabel and InitViewData. Both GIAI bindings are refreshed so the
            /// masked display follows.
            /// </summary>
            public bool PermissionToShowCodes {
                get { return _canShowGIAI; }
                set {
                        _canShowGIAI = value;
                        RaisePropertyChanged(() => GIAI);
                        RaisePropertyChanged(() => GIAIMaskable);
                    }
            }

            /// <summary>
            /// True when the code is hidden. That requires no permission to show codes, a non-blank
            /// GIAI, and a row not yet checked.
            /// </summary>
            public bool ShowMasked
            {
                get {   return _canShowGIAI == false &&
                              !String.IsNullOrWhiteSpace(_GIAI) &&
                              _setCheckingStatus != SetCheckingItemStatusEnum.IsChecked; }
            }

            /// <summary>
            /// Display form of the GIAI. It returns the real value when codes may be shown, when
            /// the GIAI is blank or when the row is checked, and otherwise returns the fixed
            /// placeholder. Its setter writes the raw GIAI.
            /// </summary>
            public String GIAIMaskable
            {
                get
                {
                    if (_canShowGIAI || String.IsNullOrWhiteSpace(_GIAI) || _setCheckingStatus == SetCheckingItemStatusEnum.IsChecked)
                    {
                        return _GIAI;
                    }
                    else
                    {
                        return "Marked";
                    }
                }
                set {
                    if (_GIAI != value)
                    {
                        _GIAI = value;
                        RaisePropertyChanged(() => GIAIMaskable);
                        RaisePropertyChanged(() => GIAI);
                    }
                }
            }

            private string _GIAI;
            public string GIAI
            {
                get { return _GIAI; }
                set
                {
                    if (_GIAI != value)
                    {
                        _GIAI = value;
                        RaisePropertyChanged(() => GIAI);
                        RaisePropertyChanged(() => GIAIMaskable);
                    }
                }
            }

            private string _BatchNo;
            public string BatchNo
            {
                get { return _BatchNo; }
                set
                {
                    if (_BatchNo != value)
                    {
                        _BatchNo = value;
                        RaisePropertyChanged(() => BatchNo);
                    }
                }
            }

            /// <summary>
            /// Units recorded missing. CanSetItemMissing compares it with Quantity, and
            /// PassScanValidation resets it to zero.
            /// </summary>
            private int _missingQuantity;

            public int MissingQuantity
            {
                get { return _missingQuantity; }
                set
                {
                    if (_missingQuantity != value)
                    {
                        _missingQuantity = value;
                        RaisePropertyChanged(() => MissingQuantity);
                    }
                }
            }

            private Guid _stockId;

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

            private bool _hasImage;

            public bool HasImage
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

            /// <summary>
            /// Starts empty from the constructor. GetStockDefaultImage and GetAdditionalStockImages
            /// add to it, while GetStockImageThumbnails replaces it.
            /// </summary>
            private IList<MediaFileDTO> _stockImages;

            public IList<MediaFileDTO> StockImages
            {
                get { return _stockImages; }
                set
                {
                    if (_stockImages != value)
                    {
                        _stockImages = value;
                        RaisePropertyChanged(() => StockImages);
                    }
                }
            }

        }
        #endregion
    }
}
