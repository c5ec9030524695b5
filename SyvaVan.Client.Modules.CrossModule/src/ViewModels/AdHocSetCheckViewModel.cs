/*
 * Drives an ad-hoc set check of one pack. On navigation it loads the pack by id, builds one
 * ItemViewModel row per pack item, and then matches each scanned code against the rows, marking
 * hits as Checked both on the row and on the matching item inside Model. Finishing derives a pack
 * status from the rows and sends the whole Model to the server, while cancelling leaves after
 * confirmation; both publish a PackFullDTO event on the way out. Alongside scanning, a shared
 * image pane shows either the pack's images or the selected row's stock images, fetching
 * thumbnails first and full-size data on selection. Masked GIAI codes are revealed for every row
 * through one flag that an authorised operator scan can toggle.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Stock;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using SyvaVan.Client.Infrastructure.Util;
using Environment = System.Environment;
using System.Text;
using SyvaVan.Client.Infrastructure;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// MEF exports the view model under its interface. With KeepAlive set to false, Prism's region
    /// navigation drops the instance once the view is navigated away from, so each visit starts
    /// with a fresh object.
    /// </summary>
    [Export(typeof(IAdHocSetCheckViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class AdHocSetCheckViewModel : EditableViewModel<PackFullDTO>, IAdHocSetCheckViewModel
    {
        private DelegateCommand _cancelSetCheckingCommand;
        private DelegateCommand _finishSetCheckingCommand;
        private DelegateCommand _viewSetImageCommand;
        private DelegateCommand _showHideCodeCommand;
        private DelegateCommand _showPackImagesCommand;
        /// <summary>
        /// Rows shown in the grid, one per pack item, in SortOrder. Each row's Id points back to an
        /// item in Model.Items.
        /// </summary>
        private ObservableCollection<ItemViewModel> _checkingItems;
        private DelegateCommand _scanCommand;
        /// <summary>
        /// Text in the scan box after the authorisation service's modifier has been applied. It is
        /// cleared after a successful match.
        /// </summary>
        private string _scannedCode;
        private ScanStatusEnum? _scanStatus;
        private string _scanInformation;
        private ItemViewModel _selectedItem;
        private bool _isScanFocused;
        /// <summary>
        /// Copy of the last scanned code, kept for display after ScannedCode is cleared. It is set
        /// on both matches and misses.
        /// </summary>
        private string _code;
        private bool _isStretchChecked;
        private bool _isProportionalChecked;
        private Stretch _imageStretchMode;
        /// <summary>
        /// Images currently offered in the pane: either a copy of _packImageList or the selected
        /// row's StockImages. ViewPackImages and ViewStockImages rebuild it.
        /// </summary>
        private ObservableCollection<MediaFileDTO> _imageList;        
        /// <summary>
        /// Pack thumbnails fetched once per load and kept, so the pack images can be shown again
        /// after a row has been selected.
        /// </summary>
        private IList<MediaFileDTO> _packImageList;
        private MediaFileDTO _selectedImage;        
        private ImageSource _image;
        private string _imageNotes;
        /// <summary>
        /// True while GIAI codes are hidden. It starts true, is reset from the user's permission
        /// when the pack loads, and is flipped by ShowHideCode.
        /// </summary>
        private bool _GIAIcodesAreMasked;

        /// <summary>
        /// ShowPackImagesCommand is gated by CanShowPackImages and is refreshed whenever
        /// SelectedItem or the pack image list changes; no other command has a can-execute check.
        /// The image collections are not created here but in InitViewData.
        /// </summary>
        [ImportingConstructor]
        public AdHocSetCheckViewModel()
        {
            _cancelSetCheckingCommand = new DelegateCommand(CancelSetChecking);
            _finishSetCheckingCommand = new DelegateCommand(FinishSetChecking);   
            _viewSetImageCommand = new DelegateCommand(DocumentAssist);
            _showHideCodeCommand = new DelegateCommand(ShowHideCode);
            _scanCommand = new DelegateCommand(CheckPackItem);
            _showPackImagesCommand = new DelegateCommand(ShowPackImages, CanShowPackImages);
            _checkingItems = new ObservableCollection<ItemViewModel>();  
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _GIAIcodesAreMasked = true;
        }

        #region Commands

        /// <summary>
        /// Bound to the scan box. ScannedCode also runs it directly when the modifier reports
        /// auto-enter.
        /// </summary>
        public ICommand DoScan { get { return _scanCommand; } }

        public ICommand FinishSetCheckingCommand { get { return _finishSetCheckingCommand; } }

        public ICommand CancelSetCheckingCommand { get { return _cancelSetCheckingCommand; } }

        public ICommand ViewSetImageCommand { get { return _viewSetImageCommand; } }

        public ICommand ShowHideCodeCommand { get { return _showHideCodeCommand; } }

        public ICommand ShowPackImagesCommand { get { return _showPackImagesCommand; } }

        #endregion

        #region Interaction Requests

        /// <summary>
        /// Raised after a failed scan and when navigating back to the view. IsScanFocused is set
        /// alongside it each time.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        #endregion

        #region Public Properties
        /// <summary>
        /// The show/hide button appears only for users without AllowedToShowMasked. Users who hold
        /// that permission get codes unmasked on load instead, because SetPackItemStatus clears the
        /// mask for them.
        /// </summary>
        public bool IsShowHideCodeVisible
        {
            get { return !AuthorizationService.HasPermission(PermissionEnum.AllowedToShowMasked); }
        }

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // The raw value goes through the authorisation service first, and the stored
                    // code is the modified one. When the result asks for auto-enter, the scan runs
                    // at once without the user invoking the scan command.
                    var modifierResult = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = modifierResult.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    if (modifierResult.IsAutoEnter) DoScan.Execute(null);
                }
            }
        }

        /// <summary>
        /// The pack properties read through to Model and return an empty string until the pack has
        /// loaded. Their setters write straight into Model.
        /// </summary>
        public string PackCode
        {
            get
            {
                return (Model != null)
                    ? Model.UniqueCode
                    : string.Empty;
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
                return (Model != null)
                    ? Model.UserCode
                    : string.Empty;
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
                return (Model != null)
                    ? Model.Description
                    : string.Empty;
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

        /// <summary>
        /// Used to display the scanned code on the UI
        /// </summary>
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

        public ItemViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    // The pack images command depends on a row being selected, so its enabled
                    // state is refreshed on every change. Selecting a non-null row swaps the pane
                    // to that row's stock images; clearing the selection leaves the pane as it is.
                    _showPackImagesCommand.RaiseCanExecuteChanged();
                    if (_selectedItem != null)
                    {
                        ViewStockImages();
                    }
                }
            }
        }

        /// <summary>
        /// Null after each load until the first scan, then Success or Failed.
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

        /// <summary>
        /// Message for the last scan. It is set on a match, and after a miss it is set from
        /// GetItemCorrectLocation's reply.
        /// </summary>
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
        
        public ObservableCollection<MediaFileDTO> ImageList { get { return _imageList; } }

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
        /// Checking either radio option switches ImageStretchMode: Stretch.Fill here,
        /// Stretch.Uniform for the proportional option. Unchecking leaves the mode unchanged, so
        /// the mode follows whichever option was checked last.
        /// </summary>
        public bool IsStretchChecked
        {
            get { return _isStretchChecked; }
            set
            {
                _isStretchChecked = value;
                if (value)
                    ImageStretchMode = Stretch.Fill;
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
                    ImageStretchMode = Stretch.Uniform;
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
        #region Command Member Methods
        /// <summary>
        /// Always true, so the guard in CancelSetChecking never throws.
        /// </summary>
        private bool CanCancelSetChecking()
        {
            return true;
        }
        private void CancelSetChecking()
        {
            if (!CanCancelSetChecking())
            {
                throw new InvalidOperationException();
            }
            // After confirmation the screen goes back and publishes null in place of a pack,
            // whereas a successful finish publishes the saved pack. Declining does nothing.
            RaiseConfirmInteractionRequest("Cancel Set Checking", "Are you sure you wish to cancel Set Checking?",
                (Confirm) =>
                    {
                        if (Confirm)
                        {
                            GoBack();
                            EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(null);
                        }
                    });
        }
        /// <summary>
        /// Matches the scan against batch number, user code or GIAI, in list order. The first match
        /// wins, so a code shared by two rows always checks the earlier one. An empty or null scan
        /// matches no row.
        /// </summary>
        private void CheckPackItem()
        {
            for (int index = 0; index < CheckingItems.Count; index++)
            {
                if (!string.IsNullOrEmpty(ScannedCode)
                    && (ScannedCode == CheckingItems[index].BatchNo
                    || ScannedCode == CheckingItems[index].UserCode
                    || ScannedCode == CheckingItems[index].GIAI))
                {
                    // First, not FirstOrDefault: the rows were built from Model.Items, so an item
                    // with the same Id is expected to exist.
                    var packItem = Model.Items.First(x => x.Id == CheckingItems[index].Id);
                    ScanStatus = ScanStatusEnum.Success;
                    SoundPlayerService.PlaySound("Success.wav");
                    ScanInformation = "Scanned Item Checked";
                    //make scan code visible
                    Code = ScannedCode;
                    ScannedCode = null;
                    // Scanning a row recorded as Missing counts as finding it. Every
                    // repair-service entry with no return date gets the current time in the
                    // region, and the missing quantity drops to zero on both the pack item and the
                    // row.
                    if (CheckingItems[index].SetCheckingStatus == SetCheckingItemStatusEnum.Missing)
                    {
                        foreach (var itemRepairService in packItem.ItemRepairService)
                            if (itemRepairService.ReturnDate == null)
                                itemRepairService.ReturnDate = GetCurrentDateAndTimeInRegion();
                        
                        packItem.MissingQuantity = 0;
                        CheckingItems[index].MissingQuantity = 0;
                    }
                    //update status of scanned item
                    CheckingItems[index].SetCheckingStatus = SetCheckingItemStatusEnum.Checked;
                    packItem.SetCheckingStatus = SetCheckingItemStatusEnum.Checked;
                    SelectedItem = CheckingItems[index];
                    // The setter raises only on change, so this extra notification makes the grid
                    // react even when the same row is scanned twice in a row.
                    RaisePropertyChanged(() => SelectedItem);
                    return;
                }
            }
            // Reached when no row matched, including an empty scan. Unlike a match, ScannedCode is
            // left as it was and is passed on to the location lookup.
            ScanStatus = ScanStatusEnum.Failed;
            SoundPlayerService.PlaySound("Failure.wav");
            Code = ScannedCode;
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
            // ScanStatus was set to Failed just above, so the lookup runs on every miss.
            if (ScanStatus == ScanStatusEnum.Failed)
                GetItemCorrectLocation(ScannedCode);
        }
        /// <summary>
        /// Looks the failed code up outside this pack. A hit opens LocateItemView in PopupRegion as
        /// a content result from the ad-hoc set check area, passing the found entity; any other
        /// reply, including an unsuccessful one, only sets the information text.
        /// </summary>
        private void GetItemCorrectLocation(string ScannedCode)
        {
            DataService.DispatchRequest<GetLocatePackItemRequest, LocatePackItemSearchResponse>(
                new GetLocatePackItemRequest
                    {
                        EntityCode = ScannedCode
                    },
                itemResponse =>
                    {
                        if (itemResponse.IsSuccess && itemResponse.Entity != null)
                        {
                            ScanInformation = "Content not found in this Item";
                            var query = new UriQuery
                                            {
                                                {"LocateResultType", LocateResultTypeEnum.Content.ToString()},
                                                {"ScannedArea", ScannedAreaEnum.AdhocSetCheck.ToString()}
                                            };
                            NavigateToView("PopupRegion", "LocateItemView", query,
                                           itemResponse.Entity);
                        }
                        else
                        {
                            ScanInformation = "Item does not exist ";
                        }
                    });
        }
        /// <summary>
        /// Always true, so the guard in FinishSetChecking never throws.
        /// </summary>
        private bool CanFinishSetChecking()
        {
            return true;
        }
        private void FinishSetChecking()
        {
            if (!CanFinishSetChecking())
            {
                throw new InvalidOperationException();
            }
            // When every row is Checked, Missing or None, the history is created straight away.
            // Any NotChecked row means the pack will be recorded as failed, so the user must
            // confirm first.
            if (CheckingItems.Where(ci => ci.SetCheckingStatus == SetCheckingItemStatusEnum.NotChecked).FirstOrDefault() == null)
            {
                CreateSetCheckHistory();
            }
            else
            {
                RaiseConfirmInteractionRequest("Finish Set Checking",
                                               "Pack has unscanned item(s). This will be recorded as Set Checking Failed. \n" +
                                               "Please raise Non Conformance if appropriate. \n" +
                                               "Are you sure you wish to Finish Set Checking?",
                                               delegate(bool Confirm)
                                                   {
                                                       if (Confirm)
                                                       {
                                                           CreateSetCheckHistory();
                                                       }
                                                   });
            }
        }

        /// <summary>
        /// Derives the pack status from the rows: Failed if any row is still NotChecked, otherwise
        /// Completed. Missing and None rows do not cause failure. Navigation back and the publish
        /// happen only on a successful reply; on failure the server's reason is shown and the
        /// screen stays open.
        /// </summary>
        public void CreateSetCheckHistory()
        {
            // Determining status
            if (CheckingItems.Where(ci => ci.SetCheckingStatus == SetCheckingItemStatusEnum.NotChecked).FirstOrDefault() != null)
            {
                Model.SetCheckingStatus = SetCheckingPackStatusEnum.Failed;
            }
            else
            {
                Model.SetCheckingStatus = SetCheckingPackStatusEnum.Completed;
            }
            // Submitting request
            DataService.DispatchRequest<AdHocSetCheckingRequest, PackResponse>(
                new AdHocSetCheckingRequest
                    {
                        Entity = Model
                    },
                delegate(PackResponse response)
                    {
                        if (response.IsSuccess)
                        {
                            GoBack();
                            EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>>().Publish(response.Entity);
                        }
                        else
                        {
                            RaiseNotificationRequest("Save failed", response.FailureReason);
                        }
                    }
                );
        }

        #endregion
        /// <summary>
        /// Navigate to view Document Assist
        /// </summary>
        private void DocumentAssist()
        {
            // Opens the document assist popup for the pack, identified by PackId in the query. It
            // reads Model, so it needs the pack to have loaded.
            var query = new UriQuery();
            query.Add("id", Model.PackId.ToString());
            NavigateToView("PopupRegion", "ImageDocumentAssistView", query, null);
        }
        
        /// <summary>
        /// The getter pushes the current mask state into every row's PermissionToShowCodes before
        /// returning the label. Raising PropertyChanged for this property is therefore how a mask
        /// change reaches the rows, once the view re-reads it. Masked gives "Show Codes" and
        /// unmasked gives "Hide Codes".
        /// </summary>
        public string ShowHideCodeLabel
        {
            get
            {
                if (_GIAIcodesAreMasked)
                {
                    foreach (var item in CheckingItems)
                    {
                        item.PermissionToShowCodes = false;
                    }    
                    return "Show Codes";
                }
                foreach (var item in CheckingItems)
                {
                    item.PermissionToShowCodes = true;
                }    
                return "Hide Codes";
            }
        }

        /// <summary>
        /// Unmasking needs an authorised operator scan through CheckOperator. Masking again happens
        /// straight away, with no check.
        /// </summary>
        private void ShowHideCode()
        {
            if (_GIAIcodesAreMasked)
            {
                CheckOperator();
            }
            else
            {
                _GIAIcodesAreMasked = !_GIAIcodesAreMasked;
                RaisePropertyChanged(() => ShowHideCodeLabel);
            }
        }

        private void CheckOperator()
        {
            // Listens for the operator scan being cancelled. The handler removes itself, so this
            // subscription lasts until a cancel arrives.
            EventAggregator.GetEvent<OperatorScanCancelledEvent>().Subscribe(OnOperatorCancelled);

            // Asks the authorisation service for an operator who holds AllowedToShowMasked. The
            // callback flips the mask only when that operator is authorised and otherwise shows an
            // access-denied notice.
            var req = new OperatorRequirements
                          {
                              PermissionsRequired = new[]
                                                        {
                                                            PermissionEnum.AllowedToShowMasked
                                                        },
                              Callback = authorised =>
                                             {
                                                 if (authorised)
                                                 {
                                                     _GIAIcodesAreMasked = !_GIAIcodesAreMasked;
                                                     RaisePropertyChanged(() => ShowHideCodeLabel);
                                                 }
                                                 else
                                                 {
                                                     const string failuretMessage = "You do not have sufficient permission to show marked items";

                                                     RaiseNotificationRequest("Access Denied", failuretMessage, "OK");
                                                 }
                                             }
                          };
            AuthorizationService.RaiseOperatorScanRequest(req);
        }

        private void OnOperatorCancelled(object obj)
        {
            EventAggregator.GetEvent<OperatorScanCancelledEvent>().Unsubscribe(OnOperatorCancelled);
        }

        #region View Package Images

        /// <summary>
        /// Enabled only while a row is selected, that is while stock images are in the pane, and
        /// only when the pack has at least one cached image to switch to.
        /// </summary>
        private bool CanShowPackImages()
        {
            if (_packImageList == null || SelectedItem == null)
                return false;
            return _packImageList.Any();
        }

        /// <summary>
        /// Clearing SelectedItem first unties the pane from any row, which also disables this
        /// command until a row is selected again.
        /// </summary>
        private void ShowPackImages()
        {
            if (!CanShowPackImages())
                return;
            SelectedItem = null;
            _showPackImagesCommand.RaiseCanExecuteChanged();
            ViewPackImages();
        }

        /// <summary>
        /// Appends the pack's thumbnails to the cached list and shows them. It is called per load
        /// only when the pack reports images. The command state is refreshed whatever the reply.
        /// </summary>
        private void GetPackImageThumbnails()
        {
            DataService.DispatchRequest<GetPackImagesThumbnailRequest, MediaFileListResponse>(
                new GetPackImagesThumbnailRequest
                    {
                        PackId = Model.PackId
                    }
                , delegate(MediaFileListResponse response)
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
                      }
                );
        }
        /// <summary>
        /// Stores the full-size data on the selected pack entry in place and then calls
        /// GetSelectedImage again. With IsThumbnailImage now false, that second call goes to
        /// ViewImage, and later selections of the same entry show it without another request. A
        /// reply without an entity shows the server's reason.
        /// </summary>
        private void GetPackFullSizeImage()
        {
            DataService.DispatchRequest<GetPackImageRequest, GetPackImageResponse>(
                new GetPackImageRequest
                    {
                        EntityId = SelectedImage.Id,
                        IgnoreResizeOption = false
                    },
                delegate(GetPackImageResponse response)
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
                    }
                );
        }
        
        /// <summary>
        /// Copies the cached pack images into the pane and selects the default image, or the first
        /// image when none is marked default. With no images, SelectedImage becomes null and the
        /// pane stays empty.
        /// </summary>
        private void ViewPackImages()
        {
            _imageList.Clear();
            Image = null;
            foreach (var image in _packImageList)
            {
                _imageList.Add(image);
            }
            RaisePropertyChanged(()=> ImageList);

            //Just to initialize images
            var defaultImage = _imageList.FirstOrDefault(x=>x.IsDefault);
            if (defaultImage != null)
                SelectedImage = defaultImage;
            else
                SelectedImage = ImageList.FirstOrDefault();
            RaisePropertyChanged(()=> SelectedImage);
        }

        #endregion

        #region View Stock Images

        /// <summary>
        /// Fetches one row's default stock image and appends it to the row's StockImages. When the
        /// reply lists further image ids, each one is fetched too. Because this fills StockImages,
        /// GetStockImageThumbnails later skips that row.
        /// </summary>
        private void GetStockDefaultImage(ItemViewModel setItem)
        {
            DataService.DispatchRequest<GetStockDefaultImageRequest, GetDocumentImageResponse>(
                new GetStockDefaultImageRequest
                    {   
                        StockIdList = new List<Guid>
                                          {
                                              setItem.StockId
                                          }
                    },
                response =>
                    {
                        // The reply is accepted when either condition holds, but only a non-null
                        // Entity is added.
                        if (response.IsSuccess || response.Entity != null)
                        {
                            if (response.Entity != null)
                            {
                                setItem.StockImages.Add(response.Entity);
                                if (response.OtherDocumentImageIds.Any())
                                {
                                    GetAdditionalStockImages(setItem, response.OtherDocumentImageIds);
                                }
                            }
                        }
                    }
                );
        }

        /// <summary>
        /// This method will fetch additional images other than document assist if
        /// there are some and stock has document assist
        /// </summary>
        /// <param name="additionalImageIds"></param>
        private void GetAdditionalStockImages(ItemViewModel setItem ,List<Guid> additionalImageIds)
        {
            // Sends one request per id. Each successful reply is appended to the row's list as its
            // callback runs.
            if (additionalImageIds == null || !additionalImageIds.Any())
                return;
            foreach (var imageId in additionalImageIds)
            {
                DataService.DispatchRequest<GetStockMediaImageRequest, GetDocumentImageResponse>(true,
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
                }
                );
            }
        }

        
        /// <summary>
        /// Process to get the thumbnail for each stock item
        /// </summary>
        /// <param name="itemData"></param>
        /// <param name="isBackground"></param>
        private void GetStockImageThumbnails(ItemViewModel itemData, bool isBackground)
        {
            // Skips rows without images and rows whose StockImages already hold entries, whether
            // those came from an earlier call or from GetStockDefaultImage. On success the row's
            // list is replaced, not extended.
            if (itemData.HasImage
                   && !itemData.StockImages.Any())
            {
                DataService.DispatchRequest<GetStockImagesThumbnailRequest, MediaFileListResponse>(isBackground,
                    new GetStockImagesThumbnailRequest
                        {
                            StockId = itemData.StockId
                        }, response =>
                               {
                                   if (response.IsSuccess)
                                   {
                                       itemData.StockImages = response.Entity.MediaFiles;
                                   }
                               }
                    );
            }
        }

        /// <summary>
        /// Same flow as GetPackFullSizeImage, but for stock images. The full-size data is stored on
        /// SelectedImage, and the image is shown by calling GetSelectedImage again.
        /// </summary>
        private void GetStockFullSizeImage()
        {
            DataService.DispatchRequest<GetStockImageRequest, GetStockImageResponse>(
                new GetStockImageRequest
                    {
                        EntityId = SelectedImage.Id,
                        IgnoreResizeOption = false
                    },
                delegate(GetStockImageResponse response)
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
                    }
                );
        }

        /// <summary>
        /// Rebuilds the pane from the selected row. The thumbnail request is sent only when the row
        /// has no images yet; the loop then copies whatever StockImages holds when it runs. A row
        /// without images gets a fixed note instead of a picture.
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
                    //Just to initialize images
                    var defaultImage = _imageList.FirstOrDefault(x => x.IsDefault);
                    if (defaultImage != null)
                        SelectedImage = defaultImage;
                    else
                        SelectedImage = ImageList.FirstOrDefault();
                    RaisePropertyChanged(() => SelectedImage);
                }
                else
                    ImageNotes = "NO IMAGE FOR ITEM";
            }
        }

        #endregion

        #region Manage Current Selected Image

        /// <summary>
        /// Setting a different entry starts loading it through GetSelectedImage; assigning the same
        /// entry again does nothing. ViewPackImages and ViewStockImages raise the notification
        /// again after assigning it.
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
        /// Clears the shown image first. When only a thumbnail is held, it fetches the full-size
        /// version, choosing the pack or stock request by MediaSource; otherwise it displays the
        /// data already held.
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
                {
                    ViewImage();
                }
            }
        }

        /// <summary>
        /// Builds the notes shown beside the image. Example: for a default image that was resized,
        /// the notes are the default line and a blank line, then the resize notice over two lines
        /// and a blank line, then the image's own Note.
        /// </summary>
        public void ViewImage()
        {
            if (SelectedImage == null)
                return;
            Image = ImageDocumentHelper.GetBitmapImage(SelectedImage.FileStream);
            RaisePropertyChanged(() => Image);

            var strBuilder = new StringBuilder();
            if (SelectedImage.IsDefault)
                strBuilder.AppendFormat("This is the default image{0}{0}", Environment.NewLine);
            if (SelectedImage.IsImageResized)
                strBuilder.AppendFormat(
                    "Note - this image has been resized from the original{0}View the full sized image using Media Viewer{0}{0}",
                    Environment.NewLine);
            strBuilder.Append(SelectedImage.Note);

            ImageNotes = strBuilder.ToString();
        }
        #endregion
        /// <summary>
        /// With no id in the navigation context nothing loads and Model stays unset. The reply is
        /// ignored when it has no pack, so SetPackItemStatus only reads a loaded Model.
        /// </summary>
        private void GetFullPackDetail(Guid? id)
        {
            if (id.HasValue)
            {
                DataService.DispatchRequest<GetPackRequest, PackResponse>(
                    new GetPackRequest
                        {
                            EntityId = id.Value
                        },
                    delegate(PackResponse response)
                        {
                            if (response.Entity == null)
                                return;
                            // Model is set before SetPackItemStatus, which builds the rows from
                            // Model.Items. Pack thumbnails are requested only when the pack
                            // reports images.
                            Model = response.Entity;
                            SetPackItemStatus();
                            if (Model.IsImageAssigned)
                            {
                                GetPackImageThumbnails();
                            }
                        }
                    );
            }
        }
        private void SetPackItemStatus()
        {
            // Resets the scan result, image and notes, so every load starts clean.
            CheckingItems.Clear();
            ScannedCode = string.Empty;
            ScanInformation = string.Empty;
            Code = string.Empty;
            ScanStatus = null;
            Image = null;
            ImageNotes = string.Empty;

            // Users who hold AllowedToShowMasked start with codes shown and everyone else starts
            // masked, whatever the previous toggle was.
            _GIAIcodesAreMasked = !AuthorizationService.HasPermission(PermissionEnum.AllowedToShowMasked);

            // Items are shown in SortOrder. CheckPackItem writes back to the pack item in
            // Model.Items that has the same Id as the row.
            foreach (var packItem in Model.Items.OrderBy(x=>x.SortOrder))
            {
                var itemViewModel = new ItemViewModel(packItem.Id)
                                        {
                                            Description = packItem.StockDescription,
                                            Quantity = (int)packItem.Quantity,
                                            UserCode = packItem.StockUserCode,
                                            Type = packItem.StockItemTypeDescription,
                                            GIAI = packItem.GIAI,
                                            BatchNo = packItem.BatchNumber,       
                                            HasImage = packItem.IsStockImageAssigned
                                        };
                // A null MissingQuantity leaves the row at zero. Example of the status chain
                // below: an item marked Missing keeps that status. One with a non-blank GIAI
                // becomes NotChecked and must be scanned before the pack can complete. One with a
                // null or whitespace GIAI becomes None and needs no scan. The pack item is updated
                // as well, except for Missing, which it already holds.
                if (packItem.MissingQuantity != null) itemViewModel.MissingQuantity = (int)packItem.MissingQuantity.Value;
                //Set scanned Status
                if (packItem.SetCheckingStatus == SetCheckingItemStatusEnum.Missing)
                {
                    itemViewModel.SetCheckingStatus = packItem.SetCheckingStatus.Value;
                }
                else if (!string.IsNullOrWhiteSpace(packItem.GIAI))
                {
                    itemViewModel.SetCheckingStatus = SetCheckingItemStatusEnum.NotChecked;
                    packItem.SetCheckingStatus = SetCheckingItemStatusEnum.NotChecked;
                }
                else
                {
                    itemViewModel.SetCheckingStatus = SetCheckingItemStatusEnum.None;
                    packItem.SetCheckingStatus = SetCheckingItemStatusEnum.None;
                }
                // Without a StockId the row keeps Guid.Empty.
                if (packItem.StockId != null)
                {
                    itemViewModel.StockId = packItem.StockId.Value;           
                }
                // Default stock images are requested for every row with images while the rows are
                // built, before any row is selected.
                if (packItem.IsStockImageAssigned)
                {
                    GetStockDefaultImage(itemViewModel);
                }

                // Each row starts with the mask state chosen above. Raising ShowHideCodeLabel
                // makes the view re-read the label, and its getter also applies the state to the
                // rows already added.
                itemViewModel.PermissionToShowCodes = !_GIAIcodesAreMasked;
                RaisePropertyChanged(() => ShowHideCodeLabel);

                CheckingItems.Add(itemViewModel);
            }
        }

        /// <summary>
        /// Creates the collections that the image methods fill. The pack cache starts empty here
        /// and is filled by GetPackImageThumbnails.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            _imageList = new ObservableCollection<MediaFileDTO>();
            RaisePropertyChanged(() => ImageList);
            _packImageList = new List<MediaFileDTO>();
        }

        /// <summary>
        /// Proportional is checked first, so images load in Uniform mode. The pack is then
        /// requested by the id from the navigation context, and the rows appear only when that
        /// reply arrives.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            Title = "Ad-Hoc Set Checking";
            IsProportionalChecked = true;
            _viewSetImageCommand.RaiseCanExecuteChanged();
            GetFullPackDetail(GetIdFromContext(navigationContext));
            base.OnNavigatedToView(navigationContext, callback);
        }
        
        /// <summary>
        /// Returning from a popup such as LocateItemView raises the scan notification again and
        /// puts focus back on the scan box.
        /// </summary>
        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// The StopSession published here pairs with the StartSession published in
        /// OnViewDeactivated; together they bracket the time the screen is active.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.StopSession);
        }
        /// <summary>
        /// Drops the shown image and replaces the image and row collections with empty ones before
        /// the session is started again.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            Image = null;
            _imageList = new ObservableCollection<MediaFileDTO>();
            RaisePropertyChanged(() => ImageList);
            _checkingItems = new ObservableCollection<ItemViewModel>();
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.StartSession);
            base.OnViewDeactivated();
        }
        /// <summary>
        /// Creates no model; the screen's Model comes only from the pack loaded in
        /// GetFullPackDetail.
        /// </summary>
        protected override void CreateDefaultModel()
        {
        }
        /// <summary>
        /// The generic save path is disabled. Results are saved only through CreateSetCheckHistory
        /// with AdHocSetCheckingRequest.
        /// </summary>
        public override bool CanSave()
        {
            return false;
        }
        public override void Save()
        {
            throw new InvalidOperationException("This screen shouldn't be doing this");
        }

        /// <summary>
        /// Represents a pack item on the adhoc setchecking screen.
        /// </summary>
        /// <remarks>
        /// If intending to update any ViewModel property to something different you will want
        /// to NOT raise a property changed event if the value is the same as already set.
        /// 
        /// The UI 'listens' for changes on the properties of this ViewModel type and re-renders.  
        /// Always raising changes when the actual value is the same as an already set value
        /// will cause unnessecary re-renderings impacting user experience.
        /// </remarks>
        public sealed class ItemViewModel : NotificationObject
        {
            private string _description;
            private int _quantity;
            private string _userCode;
            private string _BatchNo;
            private string _GIAI;
            private int _missingQuantity;
            private SetCheckingItemStatusEnum _setCheckingStatus;
            /// <summary>
            /// Id of the pack item this row mirrors. CheckPackItem uses it to find the matching
            /// item in Model.Items.
            /// </summary>
            private readonly Guid _id;
            private string _type;
            private Guid _stockId;
            private bool _canShowGIAI;
            private bool _hasImage;
            /// <summary>
            /// Images for the row's stock item: either the default and additional images from
            /// GetStockDefaultImage, or the thumbnail list from GetStockImageThumbnails. The
            /// constructor starts it as an empty list.
            /// </summary>
            private IList<MediaFileDTO> _stockImages;
            public ItemViewModel(Guid Id)
            {
                _id = Id;
                _stockImages = new List<MediaFileDTO>();
            }
            public Guid Id { get { return _id; } }

            public string Type
            {
                get { return _type; }
                set
                {
                    if (_type != value)
                    {
                        _type = value;
                        this.RaisePropertyChanged(() => Type);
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
                        // Status changes also re-raise GIAIMaskable, because a row becoming
                        // Checked shows its real GIAI.
                        this.RaisePropertyChanged(() => SetCheckingStatus);
                        this.RaisePropertyChanged(() => GIAIMaskable);
                    }
                }
            }
            
            public string UserCode
            {
                get { return _userCode; }
                set
                {
                    if (_userCode != value)
                    {
                        _userCode = value;
                        this.RaisePropertyChanged(() => UserCode);
                    }
                }
            }

            public string Description
            {
                get { return _description; }
                set
                {
                    if (_description != value)
                    {
                        _description = value;
                        this.RaisePropertyChanged(() => Description);
                    }
                }
            }

            public int Quantity
            {
                get { return _quantity; }
                set
                {
                    if (_quantity != value)
                    {
                        _quantity = value;
                        this.RaisePropertyChanged(() => Quantity);
                    }
                }
            }

            public bool PermissionToShowCodes
            {
                get { return _canShowGIAI; }
                set 
                { 
                    // There is no equality check, so every assignment re-raises GIAI and
                    // GIAIMaskable. ShowHideCodeLabel assigns this on every row each time it is
                    // read.
                    _canShowGIAI = value;
                    this.RaisePropertyChanged(()=> GIAI);
                    this.RaisePropertyChanged(() => GIAIMaskable);
                }
            }

            public bool ShowMasked
            {
                get
                {
                    // True under the same conditions as the "Marked" branch of GIAIMaskable. It
                    // raises no change notification of its own.
                    return (!PermissionToShowCodes
                        && !string.IsNullOrWhiteSpace(_GIAI)
                        && _setCheckingStatus != SetCheckingItemStatusEnum.Checked);
                }
            }

            /// <summary>
            /// We want to see the marked icon in grid for incorrect Items only, based of this masked property.
            /// </summary>
            public string GIAIMaskable
            {
                get
                {
                    // Example: with permission off, a GIAI of "A1" shows "Marked" while NotChecked
                    // and "A1" once Checked. A null or whitespace GIAI is returned as it is.
                    if (PermissionToShowCodes)
                        return _GIAI;
                    else if (string.IsNullOrWhiteSpace(_GIAI))
                        return _GIAI;
                    else if (_setCheckingStatus == SetCheckingItemStatusEnum.Checked)
                        return _GIAI;
                    else
                        return "Marked";
                }
                set
                {
                    // Writes the raw code into the same field as GIAI, so assigning here also
                    // changes GIAI.
                    if (_GIAI != value)
                    {
                        _GIAI = value;
                        this.RaisePropertyChanged(() => GIAIMaskable);
                        this.RaisePropertyChanged(() => GIAI);
                    }
                }
            } 

            public string GIAI
            {
                get { return _GIAI; }
                set
                {
                    if (_GIAI != value)
                    {
                        _GIAI = value;
                        this.RaisePropertyChanged(() => GIAI);
                        this.RaisePropertyChanged(() => GIAIMaskable);
                    }
                }
            }

            public string BatchNo
            {
                get { return _BatchNo; }
                set
                {
                    if (_BatchNo != value)
                    {
                        _BatchNo = value;
                        this.RaisePropertyChanged(() => BatchNo);
                    }
                }
            }

            public int MissingQuantity
            {
                get { return _missingQuantity; }
                set
                {
                    if (_missingQuantity != value)
                    {
                        _missingQuantity = value;
                        this.RaisePropertyChanged(() => MissingQuantity);
                    }
                }
            }

            public bool HasImage
            {
                get { return _hasImage; }
                set
                {
                    if (_hasImage != value)
                    {
                        _hasImage = value;
                        this.RaisePropertyChanged(() => HasImage);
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
                        this.RaisePropertyChanged(() => StockId);
                    }
                }
            }

            public IList<MediaFileDTO> StockImages
            {
                get { return _stockImages; }
                set
                {
                    // GetStockImageThumbnails replaces the whole list, while GetStockDefaultImage
                    // and GetAdditionalStockImages add to the existing one.
                    if (_stockImages != value)
                    {
                        _stockImages = value;
                        this.RaisePropertyChanged(() => StockImages);
                    }
                }
            }
        }
    }
}
