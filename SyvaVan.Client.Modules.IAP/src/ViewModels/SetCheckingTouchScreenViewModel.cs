// M000 # System

using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Input;
using System.Reflection;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

// M001 # Third Party
using log4net;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;

// M002 # CSSD

using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Util;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Responses.Admin;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Drives the touch-screen checklist for one pack. It loads the pack, wraps each line in an
    /// ItemViewModel, and lets the operator check lines, mark units missing or hand off to a
    /// return-missing screen. It also shows pack and stock images, and saves the pack once every
    /// listed line is checked. Leaving without saving asks for confirmation unless a save
    /// succeeded.
    /// </summary>
    [Export(typeof(ISetCheckingTouchScreenViewModel))]
    [Export(typeof(ISetCheckingTouchScreenOriginalViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class SetCheckingTouchScreenViewModel
        : AddEditRecordViewModel<PackFullDTO>, ISetCheckingTouchScreenViewModel, ISetCheckingTouchScreenOriginalViewModel
    {
        /// <summary>
        /// The logger is keyed to the declaring type; every debug message below is built only when
        /// IsDebugEnabled is true, so the string formatting costs nothing when debug logging is
        /// off.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #region ItemViewModel
        /// <summary>
        /// Per-line state for the checklist grid. It wraps one PackItemDTO and writes status and
        /// missing-quantity changes straight back into that DTO, so saving Model carries the
        /// operator's edits without a separate copy step.
        /// </summary>
        public sealed class ItemViewModel : NotificationObject
        {
             private PackItemDTO _item;
             private SetCheckingItemStatusEnum _status;
             private bool _isChecked;
             /// <summary>
             /// Current missing count for the line. It stays null when the DTO had no
             /// MissingQuantity, and that null makes IsMissingEnabled false through lifted
             /// comparison.
             /// </summary>
             private long? _missingQuantity;
             /// <summary>
             /// Missing count as loaded, or as last confirmed by the return-missing screen.
             /// CheckedButtonText compares against it to tell units added in this screen apart from
             /// units already recorded.
             /// </summary>
             private long? _originalMissingQuantity;
             private string _stockDisplay;

             private bool _hasImage;
             private IList<MediaFileDTO> _stockImages;

             /// <summary>
             /// stockDisplay is the raw setting text. It is kept unparsed here and only turned into
             /// StockCodeDisplayEnum when Reference is read.
             /// </summary>
             public ItemViewModel(PackItemDTO item, SetCheckingItemStatusEnum status, string stockDisplay)
             {
                 _item = item;
                 _status = status;
                 _stockDisplay = stockDisplay;
                 _stockImages = new List<MediaFileDTO>();
                 if (item.MissingQuantity.HasValue)
                 {
                     _missingQuantity = item.MissingQuantity.Value;
                     _originalMissingQuantity = item.MissingQuantity.Value;
                 }

                 // Lines that arrive as Checked, Missing or NotRequired already count as done, so
                 // they start ticked; only Pending lines start unticked and block
                 // CanFinishSetChecking.
                 if (status == SetCheckingItemStatusEnum.Checked ||
                     status == SetCheckingItemStatusEnum.Missing ||
                     status == SetCheckingItemStatusEnum.NotRequired)
                     _isChecked = true;
             }

            #region Properties

            public bool IsStockItem
            {
                get { return _item.LineType == PackItemLineTypeEnum.StockItem; }
            }

            public string Heading
            {
                get
                {
                    return _item.LineType == PackItemLineTypeEnum.Header ? "HEADER HERE" : string.Empty;
                }
            }

            public PackItemDTO Item
            {
                get { return _item; }
            }

            public SetCheckingItemStatusEnum SetCheckingStatus
            {
                get  { return _status; }
                // Writes through to the DTO so the saved model reflects the status. It then
                // re-raises IsMissingEnabled and the button captions, because all three are
                // derived from _status.
                set
                {
                    if (_status != value)
                    {
                        _status = value;
                        Item.SetCheckingStatus = value;
                        RaisePropertyChanged(() => SetCheckingStatus);
                        RaisePropertyChanged(() => IsMissingEnabled);
                        RaisePropertyChanged(() => CheckedButtonText);
                        RaisePropertyChanged(() => MissingButtonText);
                    }
                }
            }

            /// <summary>
            /// IsChecked is kept separately from SetCheckingStatus. Callers set both together
            /// (SetItemChecked, SetMissingQuantity, SetPackItemStatus), and CanFinishSetChecking
            /// reads only this flag.
            /// </summary>
            public bool IsChecked
            {
                get { return _isChecked; }
                set
                {
                    if (_isChecked != value)
                    {
                        _isChecked = value;
                        RaisePropertyChanged(() => IsChecked);
                        RaisePropertyChanged(() => CheckedButtonText);
                    }
                }
            }

            /// <summary>
            /// Missing can be added only while at least one unit is still present and the line
            /// isn't plainly Checked. Example: Quantity 5 and missing 2 gives true unless the
            /// status is Checked; missing 5 gives false. A null missing count also gives false,
            /// because the lifted comparison yields false.
            /// </summary>
            public bool IsMissingEnabled
            {
                get { return _item.Quantity > _missingQuantity && _status != SetCheckingItemStatusEnum.Checked; }
            }

            public bool IsMissing
            {
                get { return _status == SetCheckingItemStatusEnum.Missing; }
            }

            /// <summary>
            /// Caption for the check button. A ticked Missing line whose missing count grew past
            /// the original shows "Remove": original 1 and current 3 gives "Remove", while current
            /// 1 gives "Uncheck". An unticked line shows "Check".
            /// </summary>
            public string CheckedButtonText
            {
                get
                {
                    if (IsChecked)
                    {
                        if (IsMissing)
                        {
                            if(_missingQuantity > _originalMissingQuantity)
                                return "Remove";

                        }
                        return "Uncheck";
                    }

                    return "Check";
                }
            }

            public string MissingButtonText
            {
                get { return "Missing"; }
            }

            public string Description
            {
                get
                {
                    return _item.StockDescription;
                }
            }

            /// <summary>
            /// Non-stock lines such as headers and spaces report no quantity, so the grid shows
            /// blanks for them.
            /// </summary>
            public long? Quantity
            {
                get { return IsStockItem ? _item.Quantity : (long?)null; }
            }

            public long? MissingQuantity
            {
                get { return IsStockItem ? _missingQuantity : (long?)null; }
                // Writes through to the DTO and re-raises ActualQuantity, since that value is
                // computed from this one.
                set
                {
                    if (_missingQuantity != value)
                    {
                        _missingQuantity = value;
                        _item.MissingQuantity = value;
                        RaisePropertyChanged(() => MissingQuantity);
                        RaisePropertyChanged(() => ActualQuantity);
                    }
                }
            }

            /// <summary>
            /// Units physically present, as quantity minus missing; for example Quantity 5 and
            /// missing 2 gives 3. The result is null for non-stock lines or when either input is
            /// null. SetItemMissing uses it as the dialog's upper bound, and SetPackItemStatus
            /// treats 0 as "all missing".
            /// </summary>
            public long? ActualQuantity
            {
                get
                {
                    if (IsStockItem)
                    {
                        var quantity = Quantity;
                        var missing = MissingQuantity;

                        if (quantity == null || missing == null)
                            return null;
                        else
                            return quantity - missing;
                    }

                    return null;
                  
                }
            }

            /// <summary>
            /// Non-stock lines report 0, which keeps CanReturnMissing false for them. The setter
            /// only updates the local baseline and does not touch the DTO.
            /// </summary>
            public long OriginalMissingQuantity
            {
                get { return IsStockItem ? _originalMissingQuantity.Value : 0L; }
                set
                {
                    if (_originalMissingQuantity != value)
                    {
                        _originalMissingQuantity = value;
                        RaisePropertyChanged(() => OriginalMissingQuantity);
                    }
                }
            }

            public bool HasImage
            {
                get { return _hasImage; }
                set { if (_hasImage != value) { _hasImage = value; RaisePropertyChanged(() => HasImage); } }
            }

            /// <summary>
            /// Holds the line's images. GetStockDefaultImage and GetAdditionalStockImages append to
            /// it, GetStockImageThumbnails replaces it wholesale, and ViewStockImages copies from
            /// it into the shared image list.
            /// </summary>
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

            /// <summary>
            /// Spaces and headers get fixed labels. Stock lines show the serial number, stock code
            /// or user code, chosen by the display setting. Enum.Parse throws ArgumentException if
            /// the setting text names no StockCodeDisplayEnum member. When the setting is blank,
            /// the result is an empty string.
            /// </summary>
            public string Reference
            {
                get
                {
                    if (_item.LineType == PackItemLineTypeEnum.Space)
                        return "Space";
                    if (_item.LineType == PackItemLineTypeEnum.Header)
                        return "Header";

                    if (!string.IsNullOrWhiteSpace(_stockDisplay))
                    {
                        var stockDisplayEnum = (StockCodeDisplayEnum)Enum.Parse(typeof(StockCodeDisplayEnum), _stockDisplay);
                        
                        switch (stockDisplayEnum)
                        {
                            case StockCodeDisplayEnum.SerialNumber:
                                return _item.StockSerialNumber;
                            case StockCodeDisplayEnum.StockCode:
                                return _item.StockCode;
                            case StockCodeDisplayEnum.UserCode:
                                return _item.StockUserCode;
                            default:
                                return _item.StockUserCode;
                        }
                    }
                    
                    return "";
                }
            }

            #endregion
        }
        #endregion

        #region Fields

        private DelegateCommand _itemMissingCommand;
        private DelegateCommand _itemCheckedCommand;
        private DelegateCommand _returnMissingCommand;
        private DelegateCommand _viewSetImageCommand;
        private DelegateCommand _finishSetCheckingCommand;
        private DelegateCommand _showPackImagesCommand;
        /// <summary>
        /// Backing fields for the two stretch toggles; ImageStretchState holds the mode they last
        /// selected, true for stretch and false for proportional.
        /// </summary>
        private bool _isStretchChecked;
        private bool _isProportionalChecked;
        private bool _imageStretchState;
        /// <summary>
        /// Set when the return-missing screen changed any line; it only extends the cancel warning
        /// in OnGoBack.
        /// </summary>
        private bool _hasReturnMissingProcessed;
        /// <summary>
        /// Set once any missing units are added here; it likewise only extends the cancel warning.
        /// </summary>
        private bool _hasAddedMissingItem;
        /// <summary>
        /// True from InitViewData until a save succeeds; while true, OnGoBack asks before leaving.
        /// </summary>
        private bool _isCancelCheck;

        private ObservableCollection<ItemViewModel> _checkingItems;
        private ItemViewModel _selectedItem;
        /// <summary>
        /// Raised by SetItemMissing; the view binds to it through EditQuantityRequest to show the
        /// missing-quantity dialog.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;

        /// <summary>
        /// _imageList is what the view currently shows; _packImageList caches the pack's thumbnails
        /// so ShowPackImages can reshow them without another request.
        /// </summary>
        private ObservableCollection<MediaFileDTO> _imageList;
        private IList<MediaFileDTO> _packImageList;
        private MediaFileDTO _selectedImage;
        private ImageSource _image;

        private string _imageNotes;
        private bool _isShowHeaders;

        #endregion
        #region Constructor

        /// <summary>
        /// The constructor only wires commands to their handlers and guards. _itemMissingCommand
        /// and _viewSetImageCommand have no guard, so they stay enabled, and SetItemMissing checks
        /// its own preconditions.
        /// </summary>
        [ImportingConstructor]
        public SetCheckingTouchScreenViewModel()
        {
            _itemMissingCommand = new DelegateCommand(SetItemMissing);
            _itemCheckedCommand = new DelegateCommand(SetItemChecked, CanSetItemChecked);
            _returnMissingCommand = new DelegateCommand(ReturnMissing, CanReturnMissing);
            _viewSetImageCommand = new DelegateCommand(DocumentAssist);
            _finishSetCheckingCommand = new DelegateCommand(FinishSetChecking, CanFinishSetChecking);
            _showPackImagesCommand = new DelegateCommand(ShowPackImages, CanShowPackImages);
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            _checkingItems = new ObservableCollection<ItemViewModel>();
        }

        #endregion

        #region Commands

        public ICommand ItemMissingCommand
        {
            get { return _itemMissingCommand; }
        }

        public ICommand ItemCheckedCommand
        {
            get { return _itemCheckedCommand; }
        }

        public ICommand ReturnMissingCommand
        {
            get { return _returnMissingCommand; }
        }

        public ICommand ViewSetImageCommand
        {
            get { return _viewSetImageCommand; }
        }

        public ICommand FinishSetCheckingCommand
        {
            get { return _finishSetCheckingCommand; }
        }

        public ICommand ShowPackImagesCommand
        {
            get { return _showPackImagesCommand; }
        }

        #endregion

        #region Properties

        public string PackCode
        {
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

        public string PackUserCode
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

        public string PackDescription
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
                    OnSelectedItemChanged();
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
        /// Acts as one half of a radio pair: selecting it forces stretch mode, while clearing it
        /// leaves ImageStretchState as the other toggle set it.
        /// </summary>
        public bool IsStretchChecked
        {
            get { return _isStretchChecked; }
            set
            {
                _isStretchChecked = value;
                if (value)
                {
                    ImageStretchState = true;
                }

                RaisePropertyChanged(() => IsStretchChecked);
            }
        }

        /// <summary>
        /// Other half of the pair: selecting it switches ImageStretchState to proportional.
        /// </summary>
        public bool IsProportionalChecked
        {
            get { return _isProportionalChecked; }
            set
            {
                _isProportionalChecked = value;
                if (value)
                {
                    ImageStretchState = false;
                }

                RaisePropertyChanged(() => IsProportionalChecked);
            }
        }

        public bool ImageStretchState
        {
            get { return _imageStretchState; }
            set
            {
                _imageStretchState = value;
                RaisePropertyChanged(()=> ImageStretchState);
            }
        }

        #endregion

        #region Methods

        #region Command Methods

        private bool CanSetItemChecked()
        {
            return true;
        }

        /// <summary>
        /// Toggles the selected line. Pending becomes Checked. Checked and Missing both go back to
        /// Pending, and a Missing line first has the missing units added in this screen dropped by
        /// RemoveMissingQuantity. NotRequired lines are left unchanged. The finish command is
        /// re-evaluated afterwards because the set of ticked lines may have changed.
        /// </summary>
        private void SetItemChecked()
        {
            if (SelectedItem != null)
            {
                if (SelectedItem.SetCheckingStatus == SetCheckingItemStatusEnum.Pending)
                {
                    SelectedItem.IsChecked = true;
                    SelectedItem.SetCheckingStatus = SetCheckingItemStatusEnum.Checked;
                }
                else if (SelectedItem.SetCheckingStatus == SetCheckingItemStatusEnum.Checked || SelectedItem.SetCheckingStatus == SetCheckingItemStatusEnum.Missing)
                {
                    if (SelectedItem.SetCheckingStatus == SetCheckingItemStatusEnum.Missing)
                    {
                        RemoveMissingQuantity();
                    }//end if

                    SelectedItem.IsChecked = false;
                    SelectedItem.SetCheckingStatus = SetCheckingItemStatusEnum.Pending;
                }//end if

                _finishSetCheckingCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Opens the quantity dialog bounded from 1 to the units still present. The result is
        /// applied only when the operator confirms; cancelling changes nothing.
        /// </summary>
        private void SetItemMissing()
        {
            if (SelectedItem == null || !SelectedItem.IsMissingEnabled)
                return;

            _editQuantityRequest.Raise(
                new Confirmation
                {
                    Title = "Missing Quantity",
                    Content =
                        new MissingPackItem
                        {
                            MaxQuantity = (int) SelectedItem.ActualQuantity,
                            MinQuantity = 1,
                            SelectedQuantity = 1
                        }
                },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        SetMissingQuantity((MissingPackItem) confirmation.Content);
                    }
                }
            );

        }

        /// <summary>
        /// Applies a confirmed dialog result. A zero quantity is raised to 1 and a blank reason
        /// becomes "Not entered". The quantity is added to the current missing count, so missing 1
        /// plus 2 chosen gives 3. The line is marked ticked and Missing, and the same number of
        /// repair entries are appended.
        /// </summary>
        private void SetMissingQuantity(MissingPackItem missingPackItem)
        {
            if(missingPackItem.SelectedQuantity == 0)
                missingPackItem.SelectedQuantity = 1;

            if(string.IsNullOrWhiteSpace(missingPackItem.Reason))
                missingPackItem.Reason = "Not entered";

            SelectedItem.MissingQuantity = SelectedItem.MissingQuantity + missingPackItem.SelectedQuantity;
            SelectedItem.IsChecked = true;
            SelectedItem.SetCheckingStatus = SetCheckingItemStatusEnum.Missing;
            _hasAddedMissingItem = true;
            _finishSetCheckingCommand.RaiseCanExecuteChanged();

            // Repair entry for this add; it is created with Guid.Empty as Id, which is how
            // RemoveMissingQuantity and ReturnMissingCompleted tell locally added entries from
            // ones already on the pack.
            var packRepairService = new PackRepairServiceDTO
                                    {
                                        Id = Guid.Empty,
                                        Type = RepairServiceTypeEnum.Missing,
                                        Reason = missingPackItem.Reason,
                                        SentDate = GetCurrentDateAndTimeInRegion()
                                    };

            // Update Repair Details
            var repairService = new List<PackRepairServiceDTO>();
            // A new list is built from the existing entries plus the new ones and then assigned
            // back, rather than appending to the DTO's collection in place.
            if (SelectedItem.Item.ItemRepairService.Count > 0)
            {
                foreach (var existingServices in SelectedItem.Item.ItemRepairService)
                    repairService.Add(existingServices);
            }

            // The same entry object is appended once per unit, so choosing 3 adds three references
            // and the list count rises by 3.
            if (missingPackItem.SelectedQuantity > 0)
            {
                for (var i = 1; i <= missingPackItem.SelectedQuantity; i++)
                    repairService.Add(packRepairService);
            }

            SelectedItem.Item.ItemRepairService = repairService;

        }

        /// <summary>
        /// Undoes missing units added in this screen. Only repair entries with a real Id are kept,
        /// and the missing count becomes the number of kept entries not yet returned. Example: two
        /// loaded entries, one returned, plus three added here leaves two entries and a missing
        /// count of 1.
        /// </summary>
        private void RemoveMissingQuantity()
        {
            long qty = 0;
            var repairServices = new List<PackRepairServiceDTO>();

            if (SelectedItem.Item.ItemRepairService.Count > 0)
            {
                foreach (var repairService in SelectedItem.Item.ItemRepairService)
                {
                    if(repairService.Id != Guid.Empty)
                    {
                        repairServices.Add(repairService);
                        if(!repairService.ReturnDate.HasValue)
                            qty += 1;
                    }
                }
            }

            SelectedItem.Item.ItemRepairService = repairServices;
            SelectedItem.MissingQuantity = qty;
        }

        /// <summary>
        /// Return processing needs a selected line that had missing units at load time, or after
        /// the last return, and the ProcessRepairServices permission. Units added in this screen
        /// don't count.
        /// </summary>
        private bool CanReturnMissing()
        {
            return SelectedItem != null
                && SelectedItem.OriginalMissingQuantity > 0
                && AuthorizationService.HasPermission(PermissionEnum.ProcessRepairServices);
        }

        /// <summary>
        /// Subscribes before navigating so the popup's completion event reaches
        /// ReturnMissingCompleted; the query tells the popup which pack it is for and where it was
        /// opened from.
        /// </summary>
        private void ReturnMissing()
        {
            if (!CanReturnMissing())
                throw new InvalidOperationException();

            EventAggregator.GetEvent<CompositePresentationEvent<PackForItemActionDTO>>().Subscribe(ReturnMissingCompleted);

            NavigateToView("PopupRegion", "MissingPackDetailView", new UriQuery {{"id", Model.PackId.ToString()}, {"FromFunction", "TouchScreenCheckList"}});
        }

        /// <summary>
        /// Unsubscribes first so the handler runs once per ReturnMissing call. The model version is
        /// taken from the returned pack to match the server's copy before a later save.
        /// </summary>
        private void ReturnMissingCompleted(PackForItemActionDTO pack)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<PackForItemActionDTO>>().Unsubscribe(ReturnMissingCompleted);
            Model.Version = pack.Version;

            foreach (var item in _checkingItems)
            {
                var packItem = pack.Items.FirstOrDefault(x => x.Id == item.Item.Id);
                if (packItem != null)
                {
                    // Only lines whose missing count changed on the server are touched. Return
                    // details are copied onto the persisted entries matched by Id. Then the
                    // baseline becomes the server count, and the current count becomes the number
                    // of entries still without a ReturnDate, which includes units added here.
                    // Example: quantity 4 with 2 missing, one returned, gives baseline 1, missing
                    // 1 and actual 3.
                    if (packItem.MissingQuantity != item.OriginalMissingQuantity)
                    {
                        _hasReturnMissingProcessed = true;
                        foreach (var prs in item.Item.ItemRepairService.Where(x=>x.Id != Guid.Empty))
                        {
                            var packRepair = packItem.ItemRepairService.FirstOrDefault(x => x.Id == prs.Id);
                            if (packRepair != null)
                            {
                                prs.ReturnDate = packRepair.ReturnDate;
                                prs.ReturnOperatorId = packRepair.ReturnOperatorId;
                                prs.ReturnReason = packRepair.ReturnReason;
                            }
                        }
                        item.OriginalMissingQuantity = (long) packItem.MissingQuantity;
                        item.MissingQuantity = (long)item.Item.ItemRepairService.Where(x => x.ReturnDate == null).Count();
                        // Once some units are back, a line marked Missing is no longer fully
                        // accounted for, so it reverts to Pending and must be checked again.
                        if (item.ActualQuantity > 0 && item.SetCheckingStatus == SetCheckingItemStatusEnum.Missing)
                        {
                            item.SetCheckingStatus = SetCheckingItemStatusEnum.Pending;
                            item.IsChecked = false;
                        }
                    }
                }
            }

            _returnMissingCommand.RaiseCanExecuteChanged();


        }

        /// <summary>
        /// Finishing requires every listed line to be ticked, whatever its status. An empty list
        /// passes.
        /// </summary>
        private bool CanFinishSetChecking()
        {
            for(int i = 0; i < CheckingItems.Count; i++)
            {
                if (CheckingItems[i].IsChecked == false)
                    return false;
            }//end for

            return true;
        }

        /// <summary>
        /// The guard is repeated because the command can be invoked without CanExecute having been
        /// re-queried; failure only shows a notification.
        /// </summary>
        private void FinishSetChecking()
        {
            if (!CanFinishSetChecking())
            {
                RaiseNotificationRequest("Set Checking", "All required items have not been checked");
                return;
            }//end if

            Save();
        }

        private bool CanShowPackImages()
        {
            if (_packImageList == null || SelectedItem == null)
                return false;

            return _packImageList.Any();
        }

        /// <summary>
        /// Clearing SelectedItem runs OnSelectedItemChanged. ViewStockImages then does nothing for
        /// a null item, and the pack images shown next aren't replaced by a line's images. With no
        /// selection, CanShowPackImages becomes false, so the button disables itself afterwards.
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
        /// Appends the returned thumbnails to the pack cache and displays them. The command state
        /// is refreshed whether or not the request succeeded.
        /// </summary>
        private void GetPackImageThumbnails()
        {
            DataService.DispatchRequest<GetPackImagesThumbnailRequest, MediaFileListResponse>(
                new GetPackImagesThumbnailRequest
                {
                    PackId = Model.PackId
                }, response =>
                {
                    if (response.IsSuccess)
                    {

                        foreach (var packImage in response.Entity.MediaFiles)
                        {
                            _packImageList.Add(packImage);
                        }//end foreach

                        ViewPackImages();
                    }

                    _showPackImagesCommand.RaiseCanExecuteChanged();
                });

        }

        /// <summary>
        /// Replaces the thumbnail data on the selected DTO with the full image. It clears
        /// IsThumbnailImage so that the recursive GetSelectedImage call goes to ViewImage instead
        /// of fetching again.
        /// </summary>
        private void GetPackFullSizeImage()
        {
            DataService.DispatchRequest<GetPackImageRequest, GetPackImageResponse>(
                new GetPackImageRequest
                {
                    EntityId = SelectedImage.Id,
                    IgnoreResizeOption = false
                }, response =>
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
        /// Rebuilds the displayed list from the pack cache. It picks the image flagged default, or
        /// else the first one, and null when the list is empty.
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

            var defaultImage = _imageList.FirstOrDefault(x => x.IsDefault);

            SelectedImage = defaultImage ?? ImageList.FirstOrDefault();
            RaisePropertyChanged(() => SelectedImage);
        }

        /// <summary>
        /// Fetches the default image for one line's stock item. When that image has content, it is
        /// added to the line's StockImages, and any further image ids in the response are fetched
        /// one by one. Nothing is added when the default image has no stream.
        /// </summary>
        private void GetStockDefaultImage(SetCheckingTouchScreenViewModel.ItemViewModel itemData)
        {
            if (log.IsDebugEnabled)
                log.Debug(string.Format("{0}~{1}~{2}~{3}", "TS Checklist Multi - Get Stock Default Image", itemData.Item.SortOrder, itemData.HasImage, itemData.Description));
         
            DataService.DispatchRequest<GetStockDefaultImageRequest, GetDocumentImageResponse>(
                new GetStockDefaultImageRequest
                {
                    StockIdList = new List<Guid>{itemData.Item.StockId.Value}
                }, response =>
                {
                    if (response.IsSuccess && response.Entity != null)
                    {
                        if (response.Entity.FileStream != null)
                        {
                            itemData.StockImages.Add(response.Entity);

                            if (response.OtherDocumentImageIds.Any())
                            {
                                if (log.IsDebugEnabled)
                                    log.Debug(string.Format("{0}~{1}~{2}~{3}", "TS Checklist Multi - Get Stock Default Image - Add Items", itemData.Item.SortOrder, itemData.HasImage, itemData.Description));
                                GetAdditionalStockImages(itemData, response.OtherDocumentImageIds);
                            }
                        }//end if
                       
                    }

                    if (log.IsDebugEnabled)
                        log.Debug(string.Format("{0}~{1}~{2}~{3}", "TS Checklist Multi - Get Stock Default Image - End", itemData.Item.SortOrder, itemData.HasImage, itemData.Description));
               
                });

        }

        private void GetAdditionalStockImages(SetCheckingTouchScreenViewModel.ItemViewModel itemData, List<Guid> additionalImageIds)
        {
            if (log.IsDebugEnabled)
                log.Debug(string.Format("{0}~{1}~{2}~{3}", "TS Checklist Multi - Get Stock Additional Images", itemData.Item.SortOrder, additionalImageIds.Count(), itemData.Description));
         
            if (additionalImageIds == null)
            {
                return;
            }
            if (!additionalImageIds.Any())
            {
                return;
            }
            // One request per extra id, each appending its image to the line's list when it
            // arrives. The leading true sits where GetStockImageThumbnails passes its isBackground
            // flag.
            foreach (Guid imageId in additionalImageIds)
            {
                if (log.IsDebugEnabled)
                    log.Debug(string.Format("{0}~{1}~{2}~{3}", "TS Checklist Multi - Get Stock Additional Image", itemData.Item.SortOrder, imageId, itemData.Description));

                DataService.DispatchRequest<GetStockMediaImageRequest, GetDocumentImageResponse>(true,
                    new GetStockMediaImageRequest
                    {
                        ImageId = imageId,
                        IgnoreResizeOption = false
                    }, response =>
                    {
                        if (response.IsSuccess && response.Entity != null)
                        {
                            if (log.IsDebugEnabled)
                                log.Debug(string.Format("{0}~{1}~{2}~{3}", "TS Checklist Multi - Get Stock Additional Image - End", itemData.Item.SortOrder, imageId, itemData.Description));
                                
                            itemData.StockImages.Add(response.Entity);
                        }
                    });

            }
        }

        /// <summary>
        /// Fetches thumbnails only for a stock line that has images assigned and none cached yet,
        /// so repeated selection doesn't refetch. A successful response replaces StockImages rather
        /// than merging into it.
        /// </summary>
        private void GetStockImageThumbnails(SetCheckingTouchScreenViewModel.ItemViewModel itemData, bool isBackground)
        {
            if (itemData.Item.StockId.HasValue && itemData.HasImage && !itemData.StockImages.Any())
            {
                DataService.DispatchRequest<GetStockImagesThumbnailRequest, MediaFileListResponse>(isBackground,
                    new GetStockImagesThumbnailRequest {StockId = itemData.Item.StockId.Value}, response =>
                                                                                                {
                                                                                            if (response.IsSuccess)
                                                                                            {
                                                                                                itemData.StockImages
                                                                                                    = response.Entity
                                                                                                        .MediaFiles;
                                                                                            }
                                                                                        });
            }//end if
        }

        /// <summary>
        /// Stock counterpart of GetPackFullSizeImage: same swap of thumbnail data for full data,
        /// then redisplay.
        /// </summary>
        private void GetStockFullSizeImage()
        {
            DataService.DispatchRequest<GetStockImageRequest, GetStockImageResponse>(
                new GetStockImageRequest
                {
                    EntityId = SelectedImage.Id,
					IgnoreResizeOption = false
                }, response =>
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
        /// Shows the selected line's images. The displayed list is cleared first, and thumbnails
        /// are requested when nothing is cached. The copy into _imageList uses StockImages as it
        /// stands when the copy runs. Lines without images get a fixed note instead.
        /// </summary>
        private void ViewStockImages()
        {
            if (SelectedItem != null)
            {
                if (log.IsDebugEnabled)
                    log.Debug(string.Format("{0}~{1}", "TS Checklist Multi - View Stock Image - Clear Current Images", SelectedItem.Description));
                _imageList.Clear();
                Image = null;


                if (SelectedItem.HasImage)
                {

                    if (!SelectedItem.StockImages.Any())
                    {
                        if (log.IsDebugEnabled)
                            log.Debug(string.Format("{0}~{1}", "TS Checklist Multi - View Stock Image - Get Thumbnails", SelectedItem.Description));
                        GetStockImageThumbnails(SelectedItem, false);
                    }//end if
                    if (log.IsDebugEnabled)
                        log.Debug(string.Format("{0}~{1}~{2}", "TS Checklist Multi - View Stock Image - Add to image list", SelectedItem.StockImages.Count(), SelectedItem.Description));

                    foreach (var image in SelectedItem.StockImages)
                    {
                        _imageList.Add(image);
                    }

                    RaisePropertyChanged(() => ImageList);

                    if (log.IsDebugEnabled)
                        log.Debug(string.Format("{0}~{1}", "TS Checklist Multi - View Stock Image - Show default image", SelectedItem.Description));
                    var defaultImage = _imageList.FirstOrDefault(x => x.IsDefault);

                    SelectedImage = defaultImage ?? ImageList.FirstOrDefault();

                    RaisePropertyChanged(() => SelectedImage);
                }
                else
                {
                    ImageNotes = "NO IMAGE FOR ITEM";
                }
            }
        }

        /// <summary>
        /// Setting a new image triggers loading and display through GetSelectedImage; reassigning
        /// the same instance does nothing.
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
                    RaisePropertyChanged(()=> SelectedImage);
                }
            }
        }

        /// <summary>
        /// Clears the shown image, then either fetches the full-size version for a thumbnail or
        /// displays data already held. The source decides between the pack and stock endpoints.
        /// </summary>
        public void GetSelectedImage()
        {
            Image = null;
            if (SelectedImage != null)
            {
                if (SelectedImage.IsThumbnailImage)
                {
                    if (SelectedImage.MediaSource == MediaSourceEnum.PackImage)
                        GetPackFullSizeImage();
                    else
                        GetStockFullSizeImage();
                }
                else
                {
                    ViewImage();
                }
            }
        }

        /// <summary>
        /// Turns the held stream into a bitmap. It builds the notes text from a default-image line,
        /// a resized-image notice and the image's own note, in that order, with blank lines
        /// between.
        /// </summary>
        public void ViewImage()
        {
            if (SelectedImage == null)
                return;

            Image = ImageDocumentHelper.GetBitmapImage(SelectedImage.FileStream);
            RaisePropertyChanged(() => Image);
            StringBuilder sb = new StringBuilder();
            if (SelectedImage.IsDefault)
            {
                sb.AppendFormat("This is the default image{0}{0}", Environment.NewLine);
            }
            if (SelectedImage.IsImageResized)
            {
                sb.AppendFormat(
                    "Note - this image has been resized from the original{0}View the full sized image using Media Viewer{0}{0}",
                    Environment.NewLine);
            }
            sb.Append(SelectedImage.Note);
            ImageNotes = sb.ToString();
        }

        private void DocumentAssist()
        {
            NavigateToView("PopupRegion", "ImageDocumentAssistView", new UriQuery { { "id", Model.PackId.ToString() } });
        }

        /// <summary>
        /// Rebuilds CheckingItems from the model in SortOrder. Non-stock lines are skipped unless
        /// headings are enabled. Each line's starting status is worked out from the item and pack
        /// statuses, and default stock images are started for lines that have them.
        /// </summary>
        private void SetPackItemStatus()
        {
            if (log.IsDebugEnabled)
                log.Debug(string.Format("{0}", "TS Checklist Multi - Set Pack Item Status"));
       
            CheckingItems.Clear();
            // Read once per rebuild and handed to every line for its Reference display.
            string display = SettingService.GetStringSetting(SettingEnum.ProductIAPTouchscreenStockCodeDisplayTouchscreenPack);

            foreach (var item in Model.Items.OrderBy(x => x.SortOrder))
            {
                if (_isShowHeaders || item.LineType == PackItemLineTypeEnum.StockItem)
                {
                    SetCheckingItemStatusEnum? status = null;
                    // The status is recomputed when the item has none, the pack has none, or the
                    // pack is Pending or Missing, unless the item itself is Missing. Otherwise the
                    // stored status is kept; in that branch the item status is necessarily
                    // non-null.
                    if ((item.SetCheckingStatus == null || Model.SetCheckingStatus == null || Model.SetCheckingStatus.Value == SetCheckingPackStatusEnum.Pending || Model.SetCheckingStatus.Value == SetCheckingPackStatusEnum.Missing)
                        && item.SetCheckingStatus != SetCheckingItemStatusEnum.Missing)
                    {
                        // Lines with a GIAI always need checking and are reset to Pending on the
                        // DTO too. Other non-stock lines become NotRequired and start ticked;
                        // stock lines become Pending.
                        if (!string.IsNullOrWhiteSpace(item.GIAI))
                        {
                            status = SetCheckingItemStatusEnum.Pending;
                            item.SetCheckingStatus = SetCheckingItemStatusEnum.Pending;
                        }
                        else
                        {
                            if (item.LineType != PackItemLineTypeEnum.StockItem)
                                status = SetCheckingItemStatusEnum.NotRequired;
                            else
                                status = SetCheckingItemStatusEnum.Pending;
                        }
                    }
                    else
                        status = item.SetCheckingStatus.Value;

                    if (status != null)
                    {
                        if (log.IsDebugEnabled)
                            log.Debug(string.Format("{0}~{1}~{2}~{3}", "TS Checklist Multi - Set Pack Item Status", item.SortOrder, item.IsStockImageAssigned, item.StockDescription));

                        var itemData = new ItemViewModel(item, (SetCheckingItemStatusEnum)status, display);
                        itemData.HasImage = item.IsStockImageAssigned;

                        if (item.IsStockImageAssigned)
                        {
                            GetStockDefaultImage(itemData);
                        }
                        // A stock line with every unit missing, for example quantity 2 and missing
                        // 2, is auto-ticked as Missing, since there is nothing left to check.
                        if(itemData.ActualQuantity == 0 && itemData.IsStockItem)
                        {
                            itemData.IsChecked = true;
                            itemData.SetCheckingStatus = SetCheckingItemStatusEnum.Missing;
                        }

                        CheckingItems.Add(itemData);
                    }
                }
            }
            // Re-evaluated because the freshly built list may already be fully ticked.
            _finishSetCheckingCommand.RaiseCanExecuteChanged();

            if (log.IsDebugEnabled)
                log.Debug(string.Format("{0}", "TS Checklist Multi - Set Pack Item Status - End"));
        }

        /// <summary>
        /// A new selection switches the image panel to that line. It also refreshes the two
        /// commands whose guards depend on SelectedItem.
        /// </summary>
        private void OnSelectedItemChanged()
        {
            if (log.IsDebugEnabled)
                log.Debug(string.Format("{0}~{1}", "TS Checklist Multi - Selected Item Changed", SelectedItem != null ? SelectedItem.Description : "None selected"));

            ViewStockImages();
            _returnMissingCommand.RaiseCanExecuteChanged();
            _showPackImagesCommand.RaiseCanExecuteChanged();
        }

        #endregion

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Drops the previous pack's lines before loading. The headings setting is read on
            // every navigation, ahead of the base call, because SetPackItemStatus filters on it.
            if (_checkingItems != null)
            {
                _checkingItems.Clear();
                RaisePropertyChanged(() => CheckingItems);
            }

            _isShowHeaders = SettingService.GetBooleanSetting(SettingEnum.ProductIAPTouchscreenShowHeadingsWIP);

            base.OnNavigatedToView(navigationContext, callback);

            Title = "On-Screen Checklist";

            _viewSetImageCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Loads the pack by id. When no pack comes back, a notification is shown and callback is
        /// not invoked. Otherwise the model is set before SetPackItemStatus reads it, pack
        /// thumbnails load if the pack has images, and the callback then signals completion.
        /// </summary>
        protected override void OnNavigateToViewForEditing(Guid id, Action callback)
        {
            if (log.IsDebugEnabled)
                log.Debug(string.Format("{0}~{1}~{2}~{3}", "TS Checklist Multi - Navigate To View", "Start", id.ToString(), _isCancelCheck.ToString()));

            DataService.DispatchRequest<GetPackRequest, PackResponse>(
                new GetPackRequest
                {
                    EntityId = id
                }, response =>
                {
                    if (response.Entity == null)
                    {
                        RaiseNotificationRequest("Pack not found", response.FailureReason);
                        return;
                    }

                    Model = response.Entity;
                    SetPackItemStatus();

                    if (Model.IsImageAssigned)
                        GetPackImageThumbnails();

                    callback();
                });
        }

        protected override void CreateDefaultModel()
        {
            Model = new PackFullDTO();
        }

        /// <summary>
        /// Resets per-visit state. It creates fresh image collections and sets _isCancelCheck, so
        /// leaving asks for confirmation until a save succeeds.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            Image = null;

            ImageNotes = string.Empty;
            _imageList = new ObservableCollection<MediaFileDTO>();
            RaisePropertyChanged(() => ImageList);

            _packImageList = new List<MediaFileDTO>();

            _hasReturnMissingProcessed = false;
            _hasAddedMissingItem = false;
            _isCancelCheck = true;
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.IAPPackSetChecking;
        }

        /// <summary>
        /// Sends the whole model, including the statuses and repair entries written through by
        /// ItemViewModel. A failed response does nothing in this handler.
        /// </summary>
        protected override void DispatchSaveRequest(Action<PackFullDTO> onSaved)
        {
            if (log.IsDebugEnabled)
                log.Debug(string.Format("{0}~{1}~{2}~{3}", "TS Checklist Multi - Save Request", "Start", Model.Id.ToString(), _isCancelCheck.ToString()));

            DataService.DispatchRequest<SaveTouchScreenSetCheckRequest, PackResponse>(
                new SaveTouchScreenSetCheckRequest
                {
                    Entity = Model
                }, 
                response =>
                    {
                        if (response.IsSuccess)
                        {
                            // Cleared before GoBack so OnGoBack leaves without the cancel prompt;
                            // the saved pack is then published to listeners.
                            _isCancelCheck = false;

                            if (log.IsDebugEnabled)
                                log.Debug(string.Format("{0}~{1}~{2}~{3}", "TS Checklist Multi - Save Request", "Saved", Model.Id.ToString(), _isCancelCheck.ToString()));

                            GoBack();                            

                            EventAggregator.GetEvent<TouchScreenSetCheckingProcessingEvent>().Publish(response.Entity);

                            return;
                        }
                    });
        }

        /// <summary>
        /// An unsaved checklist prompts before leaving, with extra lines when returns were
        /// processed or missing units were added. On confirmation, base navigation runs and a null
        /// pack is published, which subscribers can read as a cancel. A saved checklist leaves
        /// directly.
        /// </summary>
        protected override void OnGoBack(bool canContinue)
        {
            if (log.IsDebugEnabled)
                log.Debug(string.Format("{0}~{1}~{2}~{3}", "TS Checklist Multi - On Go Back", "Start", Model.Id.ToString(), _isCancelCheck.ToString()));

            if (_isCancelCheck)
            {
                string warning = "Are you sure you wish to cancel this Checklist?";
                if (_hasReturnMissingProcessed)
                {
                    warning = warning + Environment.NewLine + Environment.NewLine;
                    warning += "If you returned any missing items through the Item Action screen";
                    warning = warning + Environment.NewLine + "they will still be marked as returned";
                }
                if (_hasAddedMissingItem)
                {
                    warning = warning + Environment.NewLine + Environment.NewLine;
                    warning += "If you have added any new missing items in this screen";
                    warning = warning + Environment.NewLine + "they will be discarded and not updated";
                }

                RaiseConfirmInteractionRequest("Cancel Set Checking", warning, cnt =>
                    {
                        if (cnt)
                        {
                            if (log.IsDebugEnabled)
                                log.Debug(string.Format("{0}~{1}", "TS Checklist Multi - On Go Back", "Cancel Confirmed"));
                            base.OnGoBack(true);
                            EventAggregator.GetEvent<TouchScreenSetCheckingProcessingEvent>().Publish(null);
                        }
                    });
            }
            else
            {
                base.OnGoBack(true);
            }
        }

        /// <summary>
        /// Starts a session when the view activates; OnViewDeactivated resets it.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();

            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.StartSession);
        }

        /// <summary>
        /// Releases the image and replaces the image and item collections when the view
        /// deactivates, before resetting the session and running base deactivation.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            Image = null;
            _imageList = new ObservableCollection<MediaFileDTO>();
            RaisePropertyChanged(() => ImageList);

            _checkingItems = new ObservableCollection<ItemViewModel>();

            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.ResetSession);

            base.OnViewDeactivated();
        }

        #endregion

        #region IInteraction Properties

        /// <summary>
        /// Exposed for the view's interaction trigger that shows the missing-quantity dialog raised
        /// by SetItemMissing.
        /// </summary>
        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        #endregion
    }
}
