/*
 * Drives a Prism screen that collects packs to receive at the transfer point of the current
 * workstation and saves them together as one TransferReceiveDTO. Packs come from a barcode scan,
 * from the lookup popup, or in batches from a delivery note or a despatch trolley. Each one runs
 * through the same chain before it lands in PacksToReceive: OnPackScanned, the duplicate check,
 * the warning popup, the location-level check, pack alerts and then AddPack. Popups are opened
 * either through InteractionRequests or by navigating PopupRegion after subscribing an
 * EventAggregator handler, which unsubscribes itself on its first call. Batch imports add their
 * packs one at a time and wait for PackScannedEvent after each. Receiving first asks about
 * trolleys, then builds the model and saves it together with the list of trolleys to empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Input;
using FluentValidation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Transfer.Events;
using SyvaVan.Client.Modules.Transfer.Interactivity;
using SyvaVan.Client.Modules.Transfer.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Transfer;
using SyvaVan.Common.Responses;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    [Export(typeof(ITransferReceivePackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class TransferReceivePackViewModel : AddEditRecordViewModel<TransferReceiveDTO>, ITransferReceivePackViewModel
    {
        #region Fields

        private readonly ITransferDataService _transferDataService;
        private readonly ILookupsDataService _lookupsDataService;
        /// <summary>
        /// _trolleyList holds the trolleys loaded in InitViewData. The TrolleyList setter points
        /// _editedTrolleyList at the same sequence, which fills the selection popup, while
        /// CheckTrolleyTransferPoint resolves picked ids back to codes through _trolleyList.
        /// </summary>
        private IEnumerable<TrolleyHeaderDTO> _trolleyList;
        private IEnumerable<TrolleyHeaderDTO> _editedTrolleyList;
        private bool _allowTrolley;
        private string _operator;
        private string _scannedCode;
        /// <summary>
        /// Set only when the code came from the lookup popup. It goes out as IsLookupCode in the
        /// next pack request and is reset as soon as that request's response arrives, so it never
        /// carries over to a later typed or scanned code.
        /// </summary>
        private bool _isLookupCode;
        private PackViewModel _selectedPack;
        private IEnumerable<PackViewModel> _selectedPacks;
        private ScanPackTransferReceiveDTO _lastScanResult;
        private TransferWorkstationDTO _transferWorkstation;
        /// <summary>
        /// Sum of Quantity over every row in PacksToReceive, recomputed by UpdateTotalQuantity; the
        /// TotalQuantity property only reads it.
        /// </summary>
        private int _totalQuantity;
        private TrolleyWarningDTO _trolleyWarningDTO;
        private DelegateCommand _editQuantityCommand;
        private DelegateCommand _removePackCommand;
        private DelegateCommand _confirmReceiveCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _LocatePackCommand;
        private DelegateCommand _cancelReceiveCommand;
        private DelegateCommand _addFromInvoiceCommand;
        private DelegateCommand _addFromTrolleyCommand;
        private DelegateCommand _addItemToStoreLocationCommand;
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private ObservableCollection<PackViewModel> _packsToReceive;
        private readonly InteractionRequest<Confirmation> _selectTrolley;
        private readonly InteractionRequest<Confirmation> _selectOffsiteStoreLocation;
        private string _receiveTypeLabel;
        private readonly InteractionRequest<Confirmation> _confirmInteractionRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        /// <summary>
        /// Holds the PackId of each trackable pack added to the list. RemovePack, CancelReceive and
        /// SaveReceivePack clear or trim it together with PacksToReceive so that both stay in step.
        /// </summary>
        private List<Guid> _addedPackIds;
        /// <summary>
        /// The batch currently being imported from a delivery note or trolley. It is replaced on
        /// each batch response, and the add loops read it from its last index down to index 0.
        /// </summary>
        private List<ScanPackTransferReceiveDTO> _successfulPacks;
        private bool _isScanFocused;
        /// <summary>
        /// Both warning fields are cleared at the start of every OnPackScanned and set by
        /// WarningConfirmed. AddPack uses them so that warning history is saved only for the scan
        /// whose warning the user accepted.
        /// </summary>
        private bool _hasWarningAcknowledged;
        private WarningDTO _warningDTO;
        /// <summary>
        /// Tells where the pack being processed came from: Pack for a single scan, Invoice or
        /// Trolley for a batch. It decides whether AddPack highlights the row, plays sounds and
        /// refreshes totals, or instead publishes PackScannedEvent to move the batch on.
        /// </summary>
        private ScannedEntityTypeEnum _scanType;
        /// <summary>
        /// Countdown for a batch import. It is set to the batch size, decremented before each pack,
        /// and the loop stops once it drops below zero.
        /// </summary>
        private int _numberToAdd;
        /// <summary>
        /// Both values come from settings in InitViewData. They decide whether
        /// CheckTransferPointValidation compares a scanned pack with the workstation at all, and at
        /// which organisational level.
        /// </summary>
        private TransferPointLevelEnum _validationLevel;
        private bool _checkLocation;
	    /// <summary>
	    /// Trolley ids sent with the save request. The list is recreated on each navigation to the
	    /// view and is filled by SaveReceivePack and by the user's confirmations in
	    /// CheckForNTPOnTrolleys.
	    /// </summary>
	    private IList<Guid> _trolleysToEmpty;
        /// <summary>
        /// These two fields carry the scan under warning from Warning's response to
        /// WarningConfirmed, because that handler is reached through an event and receives only the
        /// WarningDTO. They hold one scan at a time.
        /// </summary>
        private ScanPackTransferReceiveDTO scanPack;
        private bool ismultiImport;

        #endregion

        #region ctor
        /// <summary>
        /// Commands created with a CanExecute delegate are re-queried through
        /// RaiseCanExecuteChanged wherever the selection or the pack list changes; the others can
        /// always run. The colour converters are shared static instances, so assigning
        /// SettingsService here sets it for every view that uses them.
        /// </summary>
        [ImportingConstructor]
        public TransferReceivePackViewModel(ITransferDataService transferDataService, ILookupsDataService lookupsDataService, ISettingsService settingsService)
        {
            _transferDataService = transferDataService;
            _lookupsDataService = lookupsDataService;

            _editQuantityCommand = new DelegateCommand(this.EditQuantity, this.CanEditQuantity);
            _removePackCommand = new DelegateCommand(this.RemovePack, this.CanRemovePack);
            _confirmReceiveCommand = new DelegateCommand(this.ReceivePack, this.CanReceivePack);
            _scanCommand = new DelegateCommand(this.DispatchGetPackRequest);
            _LocatePackCommand = new DelegateCommand(this.LocateScanPacks);
            _cancelReceiveCommand = new DelegateCommand(this.CancelReceive);
            _addFromInvoiceCommand = new DelegateCommand(this.AddFromInvoice);
            _addFromTrolleyCommand = new DelegateCommand(this.AddFromTrolley);
            _addItemToStoreLocationCommand = new DelegateCommand(this.AddItemToStoreLocation, this.CanAddItemToStoreLocation);

            _packsToReceive = new ObservableCollection<PackViewModel>();

            _selectTrolley = new InteractionRequest<Confirmation>();
            _editQuantityRequest = new InteractionRequest<Confirmation>();
            _largeNotificationView = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification>();
            _selectOffsiteStoreLocation = new InteractionRequest<Confirmation>();
            _confirmInteractionRequest = new InteractionRequest<Confirmation>();

	        _addedPackIds = new List<Guid>();

            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }
        #endregion

        #region ITransferReceivePackViewModel

        #region Scan Command

        public ICommand DoScan => _scanCommand;

        #endregion

        #region Locate Command
        public ICommand LocatePack => _LocatePackCommand;

        #endregion

        #region EditQuantity Command

        public ICommand EditQuantityCommand { get { return _editQuantityCommand; } }
        #endregion

        #region RemovePack Command

        public ICommand RemovePackCommand { get { return _removePackCommand; } }

        #endregion

        #region CancelReceive Command

        public ICommand CancelReceiveCommand { get { return _cancelReceiveCommand; } }
        #endregion

        #region ConfirmReceive Command
        public ICommand ConfirmReceiveCommand { get { return _confirmReceiveCommand; } }
        #endregion

        public ICommand AddFromInvoiceCommand => _addFromInvoiceCommand;

        public ICommand AddFromTrolleyCommand => _addFromTrolleyCommand;

        #region Add Item To Store Location Command
        public ICommand AddItemToStoreLocationCommand => this._addItemToStoreLocationCommand;
        #endregion

        #region SelectedPack/SelectedPacks Property
        /// <summary>
        /// Lets the view pass its multi-selection. Each item is cast to PackViewModel, so an item
        /// of another type makes Cast throw InvalidCastException when the setter enumerates it.
        /// </summary>
        public void SetSelectedPacks(System.Collections.IEnumerable selection)
        {
            SelectedPacks = selection.Cast<PackViewModel>();
        }

        public IEnumerable<PackViewModel> SelectedPacks
        {
            // A null backing field reads as an empty sequence, so CanAddItemToStoreLocation and
            // UpdateStoreLocationToPacks can enumerate the selection without checking for null.
            get => _selectedPacks ?? Enumerable.Empty<PackViewModel>();
            set
            {
                if (_selectedPacks != value)
                {
                    _selectedPacks = value;

                    // The first selected item becomes SelectedPack through the field, not the
                    // SelectedPack setter, so the notifications and command refreshes below are
                    // raised here by hand. An empty selection sets it to null, which disables
                    // EditQuantity and RemovePack.
                    _selectedPack = _selectedPacks.Any() ? _selectedPacks.FirstOrDefault() : null;

                    RaisePropertyChanged(() => SelectedPack);
                    RaisePropertyChanged(() => SelectedPacks);
                    _addItemToStoreLocationCommand.RaiseCanExecuteChanged();
                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removePackCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion

        #region Operator Property
        public string Operator
        {
            get { return _operator; }
            set
            {
                if (_operator != value)
                {
                    _operator = value;
                    RaisePropertyChanged(() => Operator);
                }
            }
        }
        #endregion

        public string ReceiveTypeLabel
        {
            get => _receiveTypeLabel;
            set
            {
                if (_receiveTypeLabel != value)
                {
                    _receiveTypeLabel = value;
                    RaisePropertyChanged(() => ReceiveTypeLabel);
                }
            }
        }

        #region TotalQuantity Property
        public int TotalQuantity { get { return _totalQuantity; } }
        #endregion

        #region ScannedCode Property

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // Every value assigned here passes through ScanValueApplyModifier, and the
                    // stored code is the modifier's output rather than the raw value. When the
                    // modifier reports IsAutoEnter, the scan starts at once, as if the scan
                    // command had been pressed.
                    var x = this.AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = x.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    if (x.IsAutoEnter)
                        DoScan.Execute(null);
                }
            }
        }

        #endregion

        #region LastScanResult
        public ScanPackTransferReceiveDTO LastScanResult
        {
            get { return _lastScanResult; }
            set
            {
                if (_lastScanResult != value)
                {
                    _lastScanResult = value;
                    RaisePropertyChanged(() => LastScanResult);
                }
            }
        }

        #endregion

        #region SelectedPack

        public PackViewModel SelectedPack
        {
            get { return _selectedPack; }
            set
            {
                if (_selectedPack != value)
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);
                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removePackCommand.RaiseCanExecuteChanged();
                    _addItemToStoreLocationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion




        #region PacksToReceive Property
        public ObservableCollection<PackViewModel> PacksToReceive
        {
            get { return _packsToReceive; }
        }

        #endregion

        #region IsStoreLocationEnabled

        /// <summary>
        /// Stays false until OnNavigatedToView has supplied a workstation, and after that follows
        /// the workstation's own flag.
        /// </summary>
        public bool IsStoreLocationEnabled
        {
            get
            {
                if (_transferWorkstation == null)
                {
                    return false;
                }

                return _transferWorkstation.IsStoreLocationEnabled;
            }
        }

        #endregion

        #region SetSelectedScannedCode

        private void LocateScanPacks()
        {
            // Subscribed before the lookup popup opens; SetSelectedScannedCode takes the one result.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            var filter = new ScanPackLookUpFilterDTO { IsTrackable = null };
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, filter);
        }

        /// <summary>
        ///     Publish to this event will return scanned pack
        /// </summary>
        /// <param name="result"></param>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribing first means the handler runs once per LocateScanPacks call, even if
            // the lookup publishes again later.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);
            if (result != null)
            {
                _isLookupCode = true;
                // The backing field is written directly instead of through ScannedCode. That skips
                // the setter's IsAutoEnter branch, so DoScan below starts the only scan.
                // _isLookupCode is picked up by the request that DispatchGetPackRequest builds.
                _scannedCode = this.AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }

            // Focus returns to the scan box whether or not a pack was picked in the lookup.
            IsScanFocused = true;
        }

        #endregion

        #region IsScanFocused Property

        public bool IsScanFocused
        {
            get { return _isScanFocused; }
            set
            {
                if (!_isScanFocused.Equals(value))
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }

        #endregion

        #region UpdateTotalQuantity

        /// <summary>
        /// Example: rows with quantities 2, 3 and 1 give 6. CanReceivePack depends on the row
        /// count, so the confirm command is refreshed alongside the total.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            foreach (var pvm in this.PacksToReceive)
            {
                _totalQuantity += pvm.Quantity;
            }
            RaisePropertyChanged(() => TotalQuantity);
            _confirmReceiveCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region IsLastScanProperty

        /// <summary>
        /// Clears the setting wjere in the pack is flagged as being the last pack added/scanned
        /// </summary>
        void ClearIsLastScanSetting()
        {
            // Called just before a scan result or batch is applied, so at most the row touched by
            // the newest single scan carries the IsLastScan highlight.
            if (PacksToReceive == null)
                return;

            foreach (var pvm in PacksToReceive)
            {
                pvm.IsLastScan = false;
            }            
        }

        #endregion

        #region EditQuantity

        private bool CanEditQuantity()
        {
            // Only a selected non-trackable pack qualifies; trackable rows keep the quantity they
            // were added with.
            return SelectedPack != null && !SelectedPack.Model.Pack.IsTrackable;
        }

        private void EditQuantity()
        {
            // Repeats the CanEditQuantity check, so a direct call without a valid selection throws
            // here rather than reaching the null SelectedPack below.
            if (!CanEditQuantity())
                throw new System.InvalidOperationException();

            var data = new EditQuantityTransferData
            {
                Quantity = SelectedPack.Quantity,
                InformationMessage = "Note - Items will be recorded with the same lot number, with no separate check if the Item has been autoclaved"
            };

            // The dialog edits the quantity inside EditQuantityTransferData. The row changes only
            // when the user confirms, and the total is recomputed after that. Focus returns to the
            // scan box either way.
            _editQuantityRequest.Raise(
                new Confirmation { Title = "Edit Quantity", Content = data },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        EditQuantityTransferData editedQty = (EditQuantityTransferData)confirmation.Content;
                        SelectedPack.Quantity = editedQty.Quantity;
                        UpdateTotalQuantity();
                    }

                    IsScanFocused = true;
                });

        }
        #endregion

        #region RemovePack

        private bool CanRemovePack()
        {
            return SelectedPack != null;
        }

        private void RemovePack()
        {

            if (!CanRemovePack())
                throw new System.InvalidOperationException();

            // SelectedPack is read inside the callback, after the dialog has closed, so the row
            // removed is whichever one is selected at that moment.
            RaiseConfirmInteractionRequest("Remove Item", string.Format("Are you sure you wish to remove the item '{0}'?", SelectedPack.Description), c =>
            {
                if (c)
                {
                    // Removing the last row clears both lists outright. Otherwise only the
                    // selected row and its PackId are removed. List.Remove drops the first
                    // matching id and does nothing for a non-trackable pack, whose id was never
                    // recorded. ObservableCollection.Remove matches rows through
                    // PackViewModel.Equals, that is, the same Id and lot.
                    if (PacksToReceive.Count == 1)
                    {
                        _addedPackIds.Clear();
                        PacksToReceive.Clear();
                        _confirmReceiveCommand.RaiseCanExecuteChanged();
                        UpdateTotalQuantity();
                    }
                    else
                    {
                        _addedPackIds.Remove(SelectedPack.PackId);
                        PacksToReceive.Remove(SelectedPack);
                        UpdateTotalQuantity();
                    }
                }
                IsScanFocused = true;
            });

        }
	    #endregion

        /// <summary>
        /// Available only with the TransferAddItemsToStoreLocation permission and a selection that
        /// holds at least one trackable pack. Non-trackable packs in the selection do not block the
        /// command; they are left out later.
        /// </summary>
        private bool CanAddItemToStoreLocation()
        {
            if (!AuthorizationService.HasPermission(PermissionEnum.TransferAddItemsToStoreLocation))
            {
                return false;
            }

            if (!SelectedPacks.Any())
            {
                return false;
            }

            return SelectedPacks.Any(p => p.IsTrackable);
        }

        private void AddItemToStoreLocation()
        {
            if (!CanAddItemToStoreLocation())
                throw new InvalidOperationException();

            // Example: three selected packs, one of them non-trackable. That pack is listed in
            // ConfirmUnincludedPacks and, if the user accepts, the other two receive the location.
            // With no non-trackable packs, the location popup opens straight away with an empty
            // exclusion list.
            var unincludedPacks = SelectedPacks.Where(x => !x.IsTrackable).ToList();

            if (unincludedPacks.Any())
            {
                ConfirmUnincludedPacks(unincludedPacks);
            }
            else
            {
                SelectOffSiteStoreLocation(unincludedPacks);
            }
        }

        #region SelectOffsiteStoreLocation

        private void SelectOffSiteStoreLocation(List<PackViewModel> unincludedPacks)
        {
            // Fetches the store locations of the workstation's transfer point. The popup opens
            // from the data service callback, which receives both the fetched list and the
            // exclusions.
            _lookupsDataService.GetAllStoreLocationsByTransferPoint(list => { SelectOffsiteStoreLocationInteraction(list, unincludedPacks); }, _transferWorkstation.TransferPointId);
        }

        private void SelectOffsiteStoreLocationInteraction(IList<ForeignKeyItemWithCode> list, List<PackViewModel> unincludedPacks)
        {
            // Index 0 is a "No store location" entry with Guid.Empty, so the dropdown starts on
            // it. The fetched locations follow, sorted by Description.
            var storeLocations = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.Empty, "No store location", true) };
            foreach (var item in list.OrderBy(x => x.Description))
            {
                storeLocations.Add(item.ToForeignKeyItem());
            }

            var data = new OffsiteStoreLocationSelection
            {
                ScannedCode = string.Empty,
                SelectedStoreLocation = storeLocations.First(),
                OffsiteStoreLocations = storeLocations
            };

            // Show popup for the store location and pass in data
            _selectOffsiteStoreLocation.Raise(
                new Confirmation { Title = "Select a Store Location", Content = data },
                confirmation =>
                {
                    // A scanned code takes priority over the dropdown. It is matched on Code
                    // against the fetched list; when nothing matches, a notification is shown and
                    // the packs stay unchanged. Choosing the Guid.Empty entry applies a new
                    // ForeignKeyItem instead of the placeholder. A cancelled popup changes
                    // nothing.
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        OffsiteStoreLocationSelection selectOffSiteStoreLocationResults = (OffsiteStoreLocationSelection)confirmation.Content;

                        // Determine if a scanned a code or selected via dropdown
                        if (!string.IsNullOrWhiteSpace(selectOffSiteStoreLocationResults.ScannedCode))
                        {
                            // Scanned a code that needs to be matched to a store location
                            var scannedStoreLocation = list.FirstOrDefault(x => x.Code == selectOffSiteStoreLocationResults.ScannedCode);

                            if (scannedStoreLocation != null)
                            {
                                UpdateStoreLocationToPacks(scannedStoreLocation.ToForeignKeyItem(), unincludedPacks);
                            }
                            else
                            {
                                string xMessage = $"The scanned code of { selectOffSiteStoreLocationResults.ScannedCode } does not match any store location for this transfer point";
                                RaiseNotificationRequest("Unknown Scan Code", xMessage, () => { IsScanFocused = true; });
                            }
                        }
                        else
                        {
                            // Selected via dropdown
                            var selectedStoreLocation = selectOffSiteStoreLocationResults.SelectedStoreLocation.Id == Guid.Empty ? new ForeignKeyItem() : selectOffSiteStoreLocationResults.SelectedStoreLocation;
                            UpdateStoreLocationToPacks(selectedStoreLocation, unincludedPacks);
                        }
                    }
                });
        }

        /// <summary>
        /// Applies the location to the selected packs minus the excluded non-trackable ones. Except
        /// compares rows with PackViewModel.Equals and GetHashCode, so they match on Id and lot.
        /// Setting SetLocationDesc updates both the displayed text and the StoreLocationId that
        /// goes into the save.
        /// </summary>
        private void UpdateStoreLocationToPacks(ForeignKeyItem storeLocation, List<PackViewModel> unincludedPacks)
        {
            var notIncluded = unincludedPacks;
            var includedPacks = SelectedPacks.Except(notIncluded).ToList();

            foreach (var pack in includedPacks)
            {
                pack.SetLocationDesc = storeLocation;
            }
        }

        private void ConfirmUnincludedPacks(List<PackViewModel> unincludedPacks)
        {
            var msg = new StringBuilder();
            // The header counts every excluded pack, but at most ten are listed: with 12 excluded,
            // the text says 12 and lists the first 10.
            msg.AppendFormat("{0} item/s will not be included, first 10 are listed below with the following reason/s.\n\n", unincludedPacks.Count());
            var listedCount = 0;
            foreach (var p in unincludedPacks)
            {
                msg.AppendFormat("{0} - {1}: ", p.UniqueCode, p.Description);
                msg.Append("The item is non-trackable.\n");
                listedCount++;
                if (listedCount == 10)
                    break;

            }

            msg.AppendFormat("\nDo you want to continue?");

            // Accept continues to the location popup with the excluded packs; Cancel only returns
            // focus to the scan box.
            _confirmInteractionRequest.Raise(new CustomConfirmation
            {
                Title = "Information About Item/s Selected",
                Content = msg,
                YesButtonCaption = "Accept",
                NoButtonCaption = "Cancel"
            }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    SelectOffSiteStoreLocation(unincludedPacks);
                }
                else
                {
                    IsScanFocused = true;
                }
            });
        }

        #endregion

        #region CancelReceive

        private bool CanCancelReceive()
        {
            return true;
        }

        private void CancelReceive()
        {
            if (!CanCancelReceive())
                throw new System.InvalidOperationException();

            // With nothing collected, the screen is left without asking. Otherwise the lists are
            // cleared only if the user confirms, and a refusal keeps the screen open.
            if (PacksToReceive.Count > 0)
            {
                this.RaiseConfirmInteractionRequest("Cancel Receive", "Are you sure you wish to cancel the receipt of Items?", (bool c) =>
                {
                    if (c)
                    {
                        _addedPackIds.Clear();
                        PacksToReceive.Clear();
                        this.GoBack();
                    }
                });
            }
            else
            {
                this.GoBack();
            }

        }
        #endregion

        #region ReceivePack

        private bool CanReceivePack()
        {
            if (PacksToReceive.Count > 0)
            {
                return true;
            }
            return false;
        }

        private void ReceivePack()
        {
            if (!CanReceivePack())
                throw new System.InvalidOperationException();

            // Collects the distinct trolley ids of packs that were scanned one by one and still
            // sit on a trolley; rows from trolley or delivery-note imports are handled in
            // SaveReceivePack instead. Example: two single scans from trolley T and one from
            // trolley U give [T, U]. Cast to Guid unwraps the nullable ids, none of which is null
            // after the Where.
            var ntpTrolleys = this.PacksToReceive.Where(x => x.ScanType == ScannedEntityTypeEnum.Pack && x.Pack.TrolleyId != null).Select(x => x.Pack.TrolleyId).Distinct();

            if (ntpTrolleys != null)
            {
                // The server is asked which of these trolleys need confirming;
                // CheckForNTPOnTrolleys ends in SaveReceivePack whatever it returns.
                CheckForNTPOnTrolleys(ntpTrolleys.Cast<Guid>().ToList());
            }
            else
            {
                SaveReceivePack();
            }
        }

        /// <summary>
        /// Builds ReceivePackTracking from scratch on every call, so rows removed earlier cannot
        /// linger in the model. Each row's Pack DTO is added as it stands, including any edited
        /// quantity, lot and StoreLocationId.
        /// </summary>
        private void SaveReceivePack()
        {
            Model.ReceivePackTracking = new List<PackTrackingTransferReceiveDTO>();

            Model.ReceiveTransferPointId = _transferWorkstation.TransferPointId;

            foreach (var packVM in PacksToReceive)
            {
                Model.ReceivePackTracking.Add(packVM.Pack);
            }

            // Trolley ids from rows that arrived through a trolley or delivery-note import are
            // added to _trolleysToEmpty without asking, alongside the ones confirmed in
            // CheckForNTPOnTrolleys.
            var trolleysWithNtp = this.PacksToReceive.Where(x => x.ScanType != ScannedEntityTypeEnum.Pack && x.Pack.TrolleyId != null)
                .Select(x => x.Pack.TrolleyId)
                .Distinct();

			if(trolleysWithNtp != null)
            {
                foreach (var id in trolleysWithNtp)
                {
                    this._trolleysToEmpty.Add(id.Value);
                }
            }

            // Save is the base-class save. The pack lists and the total are cleared as soon as the
            // call returns.
            Save();
            _addedPackIds.Clear();
            PacksToReceive.Clear();
            UpdateTotalQuantity();
        }

        /// <summary>
        /// Each trolley the server returns gets its own confirmation dialog, shown one after
        /// another. Example with two trolleys: step 0 asks about the first, step 1 about the
        /// second, and step 2 reaches the end and saves. A trolley the user confirms as empty joins
        /// _trolleysToEmpty. An empty response saves at once.
        /// </summary>
        private void CheckForNTPOnTrolleys(IList<Guid> trolleysToCheck)
        {
            DataService.DispatchRequest<GetTrolleysWithNvalneNixablePacksRequest, NvalneNixablePacksTransferReceiveResponse>(
                new GetTrolleysWithNvalneNixablePacksRequest() { TrolleyIds = trolleysToCheck},
                response => 
                {
                    //List of trolleys that have ntps
                    if (response.Entities.Any())
                    {
                        //For each trolley that hadd ntp the user would have to confirm if there are items left on trolley
                        var trolleys = response.Entities.ToList();
                        // confirmNext is declared as null first so that the lambda can call itself
                        // for the next step from inside each dialog's callback.
                        Action<int> confirmNext = null;
                        confirmNext = i =>
                        {
                            if (i >= trolleys.Count)
                            {
                                SaveReceivePack();
                                return;
                            }

                            var trolleyWithNtp = trolleys[i];
                            RaiseConfirmInteractionRequest(
                                "Trolley with non trackable items",
                                $"Please confirm if trolley {trolleyWithNtp.Description} is now empty",
                                (bool confirmed) =>
                                {
                                    //If trolley was confirmed to be empty, it is added to the list of trolleys confirmed to be empty
                                    if (confirmed)
                                    {
                                         this._trolleysToEmpty.Add(trolleyWithNtp.Id);
                                    }
                                    confirmNext(i + 1);
                                });
                        };
                        confirmNext(0);
                    }
                    else
                    {
                        SaveReceivePack();
                    }
                });
        }
        #endregion
        #endregion

        #region DispatchGetPackRequest
        /// <summary>
        ///     Requests a pack to be loaded
        /// </summary>
        private void DispatchGetPackRequest()
        {
	        // A blank or whitespace code is ignored, so running the scan command with an empty box
	        // sends nothing.
	        if(string.IsNullOrWhiteSpace(ScannedCode))
				return;
			
                    // Ids of trackable packs already in the list are sent with the request. The
                    // client checks trackable duplicates again in CheckForDuplicateScan and
                    // AddPack.
                    var packRequest = new ScanRequestDTO
                    {
                ScannedCode = ScannedCode,
                IsLookupCode = _isLookupCode,
                // Check for already added trackable packs
                ExistingTrackablePackIds = PacksToReceive.Where(x => x.Pack.IsTrackable).Select(x => x.PackId).ToList()
            };

            DataService.DispatchRequest<GetPackForTransferReceiveRequest, TransferReceiveScannedPackResponse>(
                new GetPackForTransferReceiveRequest()
                {
                    ScanRequest = packRequest
                },
                response =>
                {
                    // Per-scan state is reset before processing: the lookup flag, the last-scan
                    // highlight and the scan type, which an earlier batch import may have left as
                    // Invoice or Trolley.
                    _isLookupCode = false;
                    ClearIsLastScanSetting();
                    _scanType = ScannedEntityTypeEnum.Pack;
                    OnPackScanned(response.ScanPackResult);
                });
        }

        /// <summary>
        /// Entry point for single scans and for each batch pack. Warning state from the previous
        /// scan is cleared first. A Fail status goes straight to the failure path, while Success
        /// and Warning go on to the duplicate check. Any other status leaves the switch without
        /// action.
        /// </summary>
        private void OnPackScanned(ScanPackTransferReceiveDTO result, bool multiImport = false)
        {
            _hasWarningAcknowledged = false;
            _warningDTO = null;

            switch (result.Status)
            {
                case ScanStatusEnum.Fail:
                    FailScan(result);
                    break;

                case ScanStatusEnum.Success:
                case ScanStatusEnum.Warning:
                    CheckForDuplicateScan(result, multiImport);
                    break;
            }
        }

        private bool AlreadyAddedPack(Guid packId)
        {
            return PacksToReceive != null && PacksToReceive.Count > 0 && PacksToReceive.FirstOrDefault(p => p.PackId == packId) != null;
        }

        /// <summary>
        /// Only trackable packs from a batch import are checked here. Single scans rely on AddPack,
        /// which rejects a trackable pack whose PackId and lot already have a row.
        /// </summary>
        private void CheckForDuplicateScan(ScanPackTransferReceiveDTO result, bool multiImport = false)
        {
            // Pack duplicate check
            if (result.Pack.IsTrackable && multiImport)
            {
                if (AlreadyAddedPack(result.Pack.PackId))
                {
                    // The rejected pack still completes the batch protocol: the server's scan
                    // record is annotated, the result is shown, and Guid.Empty is published on
                    // PackScannedEvent so the import loop moves on to its next pack.
                    ScannedCode = string.Empty;
                    result.Status = ScanStatusEnum.Fail;
                    result.Information = "Already added to Receive list";
                    LastScanResult = result;
                    UpdateTotalQuantity();
                    UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                    HandleScanResults(result);
                    EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                }
                else
                {
                    // Check for any warnings
                    CheckForWarning(result, multiImport);
                }
            }
            else
            {
                CheckForWarning(result, multiImport);
            }
        }

        /// <summary>
        /// A Warning scan waits for the user's answer in the warning popup; a Success scan goes
        /// directly to the location check.
        /// </summary>
        private void CheckForWarning(ScanPackTransferReceiveDTO result, bool multiImport)
        {
            switch (result.Status)
            {
                case ScanStatusEnum.Warning:
                    Warning(result, multiImport);

                    break;
                case ScanStatusEnum.Success:
                    CheckTransferPointValidation(result, multiImport);
                    break;
            }
        }

        private void Warning(ScanPackTransferReceiveDTO result, bool multiImport)
        {
            // The warning text is fetched from the server using the scan's enumerated warning
            // value, notifications and scanned lot. The popup opens when the response arrives.
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (long)result.EnumeratedWarningValue,
                        Type = EnumeratedTypeEnum.Warning,
                        Notifications = result.Notifications,
                        EntityId = result.Pack.PackId,
                        EntityType = TrackedEntityTypeEnum.Pack,
                        ScannedLotNumber = result.ScannedLotNumber
                    }
                },
                response =>
                {
                    // Stored in fields because WarningConfirmed, reached later through an event,
                    // receives only the WarningDTO.
                    scanPack = result;
                    ismultiImport = multiImport;
                    RaiseWarningScreen(response.Entity);
                });
        }
	    #endregion

        #region RaiseWarningScreen

        private void RaiseWarningScreen(WarningDTO dto)
        {
	        // Fills the WarningDTO with the pack's identifiers, both for display and for the
	        // history that AddPack may save. The lot shown is the scanned lot when there is one,
	        // otherwise the pack's own: a scanned lot of 7 on a pack with lot 3 shows 7.
	        dto.PackId = scanPack.Pack.PackId;
	        dto.PackCode = scanPack.Pack.UniqueCode;
	        dto.PackDescription = scanPack.Pack.Description;
	        dto.PackGIAI = scanPack.Pack.GIAI;
	        dto.PackUserCode = scanPack.Pack.UserCode;
	        dto.PackLot = scanPack.ScannedLotNumber.HasValue ? scanPack.ScannedLotNumber.ToString() : scanPack.Pack.LotNumber.ToString();

			SoundPlayerService.PlaySound("Failure.wav");
            // The handler is subscribed before navigating, so the popup's answer reaches
            // WarningConfirmed; the region context carries the DTO into WarningView.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);

            this.RegionManager.Regions["PopupRegion"].Context = dto;
            this.RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        private void WarningConfirmed(WarningDTO dto)
        {
            // On cancel, Guid.Empty is published so that a running batch moves past this pack.
            // When a DTO comes back, it is kept for CreateWarningHistory, and the scan continues
            // as a Success with the batch flag that Warning stored.
            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(this.WarningConfirmed);
            _warningDTO = dto;

            //Scan failed because warning has been cancelled
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");
                _hasWarningAcknowledged = false;
                scanPack.Status = ScanStatusEnum.Fail;
                EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                HandleScanResults(scanPack);
            }
            else
            {
                _hasWarningAcknowledged = true;
                scanPack.Status = ScanStatusEnum.Success;
                scanPack.Information = "OK";
                CheckTransferPointValidation(scanPack, this.ismultiImport);
            }
        }

        /// <summary>
        /// Saves the accepted warning with the active module stamped on it; the empty callback
        /// ignores the response. AddPack calls this only while _hasWarningAcknowledged is set, so a
        /// declined warning is not recorded here.
        /// </summary>
        private void CreateWarningHistory()
        {
	        if (_warningDTO != null)
	        {
		        _warningDTO.Module = AuthorizationService.ActiveModule;
		        DataService.DispatchRequest<SaveWarningRequest, EmptyResponse>(
			        new SaveWarningRequest
			        {
				        Entity = _warningDTO
			        },
			        response => { });
	        }
        }

        /// <summary>
        /// Runs the comparison only when the ReceiveTransferCheckLocation setting is on and the
        /// pack came from a single scan; batch packs go straight to alerts. The configured level is
        /// compared only when both the pack and the workstation have a value for it. Example at
        /// Level1: pack A against workstation B reports "different level 1", while equal values
        /// pass. If either side lacks the level, the pack's default transfer point is compared with
        /// the workstation's instead, and a mismatch reports "different transfer point".
        /// </summary>
        private void CheckTransferPointValidation(ScanPackTransferReceiveDTO result, bool multiImport)
        {
            if (_checkLocation && !multiImport)
            {
                bool hasTransferPointLevel = false;
                bool isDifferentLevel = false;
                string validationLevelName = "transfer point";

                switch (_validationLevel)
                {
                    case TransferPointLevelEnum.CostCentre:
                        if (result.Pack.CostCentreId != null)
                        {
                            if (_transferWorkstation.CostCentreId != null)
                            {
                                hasTransferPointLevel = true;

                                if (result.Pack.CostCentreId != _transferWorkstation.CostCentreId)
                                {
                                    isDifferentLevel = true;
                                    validationLevelName = "cost centre";
                                }
                            }

                        }
                        break;

                    case TransferPointLevelEnum.Level1:
                        if (result.Pack.Level1Id != null)
                        {
                            if (_transferWorkstation.Level1Id != null)
                            {
                                hasTransferPointLevel = true;

                                if (result.Pack.Level1Id != _transferWorkstation.Level1Id)
                                {
                                    isDifferentLevel = true;
                                    validationLevelName = "level 1";
                                }
                            }
                        }
                        break;

                    case TransferPointLevelEnum.Level2:
                        if (result.Pack.Level2Id != null)
                        {
                            if (_transferWorkstation.Level2Id != null)
                            {
                                hasTransferPointLevel = true;

                                if (result.Pack.Level2Id != _transferWorkstation.Level2Id)
                                {
                                    isDifferentLevel = true;
                                    validationLevelName = "level 2";
                                }
                            }
                        }
                        break;

                    case TransferPointLevelEnum.BudgetHolder:
                        if (result.Pack.BudgetHolderId != null)
                        {
                            if (_transferWorkstation.BudgetHolderId != null)
                            {
                                hasTransferPointLevel = true;

                                if (result.Pack.BudgetHolderId != _transferWorkstation.BudgetHolderId)
                                {
                                    isDifferentLevel = true;
                                    validationLevelName = "budget holder";
                                }
                            }
                        }
                        break;
                }

                if (!hasTransferPointLevel && result.Pack.DefaultTransferPointId != _transferWorkstation.TransferPointId)
                {
                    isDifferentLevel = true;
                }


                if (isDifferentLevel)
                {
	                SoundPlayerService.PlaySound("Failure.wav");
                    // On a mismatch the user may still accept the pack. Refusing fails the scan,
                    // annotates the server record, publishes Guid.Empty and shows the result.
                    RaiseConfirmInteractionRequest("Receive Item", "This pack has a different " + validationLevelName + ", are you sure you would like to receive it?", c =>
                    {
                        if (c)
                        {
                            GetPackAlerts(result);
                        }
                        else
                        {
                            result.Status = ScanStatusEnum.Fail;
                            result.Information = "Item has a different " + validationLevelName;
                            UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                            EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);

                            HandleScanResults(result);
                        }
                    });
                }
                else
                {
                    GetPackAlerts(result);
                }
            }

            else
            {
                GetPackAlerts(result);
            }
        }

        /// <summary>
        /// Supplied by MEF through a property import, so it is set only after the constructor has
        /// run.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }

        /// <summary>
        /// Packs with an alert assigned wait for PackAlertService before being added; a refusal
        /// marks the scan as failed with the returned info and publishes Guid.Empty. Without
        /// alerts, the result is shown first and the pack added afterwards, whereas with alerts
        /// AddPack runs before HandleScanResults.
        /// </summary>
        private void GetPackAlerts(ScanPackTransferReceiveDTO result)
        {
            // If pack has alert code defined, check for alerts for the operator
            if (result.Pack.IsAlertAssigned)
            {
                PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = ScannedAreaEnum.TransferReceive,
                    Callback = (canProceed, info) =>
                    {
                        if (canProceed)
                        {
                            AddPack(result);
                        }
                        else
                        {
                            UpdateScanResultDetails(result.Id, "Alert failed: " + info);
                            EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);

                            result.Status = ScanStatusEnum.Fail;
                            result.Information = info;
                        }

                        HandleScanResults(result);
                    }
                });

            }
            else
            {
                HandleScanResults(result);

                AddPack(result); 
            }


        }
        #endregion

        #region HandleScanResults

        /// <summary>
        /// Puts the result into LastScanResult and, for single scans only, plays the failure or
        /// success sound, so batch packs stay silent. EndScanProcess then signals the view and
        /// moves focus back to the scan box.
        /// </summary>
        private void HandleScanResults(ScanPackTransferReceiveDTO result)
        {
            LastScanResult = result;

            if (_scanType == ScannedEntityTypeEnum.Pack)
            {
	            if (result.Status == ScanStatusEnum.Fail)
	            {
		            SoundPlayerService.PlaySound("Failure.wav");
	            }
	            else
	            {
		            SoundPlayerService.PlaySound("Success.wav");
	            }
            }

            EndScanProcess();
        }

        private void EndScanProcess()
        {
            // The raised notification carries no content; it only signals that processing of this
            // scan has finished.
            ScannedCodeValidated.Raise(new Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// Annotates the server's scan record with the outcome decided on the client. A null or
        /// empty id means there is no record to annotate, and nothing is sent. The empty callback
        /// ignores the response.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId.HasValue && scanId != Guid.Empty)
            {
	            DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(
		            isBackgroundTask: false,
		            request: new UpdateScanResultRequest()
		            {
			            EntityId = scanId.Value,
			            AdditionalInformation = additionalInformation
		            },
		            callback: response => { });
            }
        }

        #endregion

        #region FailScan

        /// <summary>
        /// HandleScanResults reaches EndScanProcess here and, when the large notification is shown,
        /// EndScanProcess runs again when that dialog closes, so focus comes back after the dialog.
        /// </summary>
        private void FailScan(ScanPackTransferReceiveDTO result)
        {
            OnFailedScan(result);
            HandleScanResults(result);
        }

        private void OnFailedScan(ScanPackTransferReceiveDTO result)
        {
            // The large "SCAN FAILED" dialog appears only when the ShowScanError setting is on.
            // Its text is the scan's Information followed by each notification on its own line,
            // and the pack's UniqueCode is added when the server returned a pack.
            if (SettingService.GetBooleanSetting(SettingEnum.ShowScanError))
            {
				SoundPlayerService.PlaySound("Failure.wav");

				StringBuilder sbMessage = new StringBuilder(result.Information);

	            if (result.Notifications != null && result.Notifications.Count > 0)
	            {
		            foreach (var message in result.Notifications)
		            {
			            sbMessage.AppendFormat("{0}{1}", Environment.NewLine, message);
		            }
	            }

				var data = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = sbMessage.ToString()
                };

                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }

                RaiseLargeNotificationView(data);
            }
        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            _largeNotificationView.Raise(new Confirmation
            {
                Content = data
            }, confirmation =>
            {
                EndScanProcess();
            });
        }

        #endregion

        #region AddPack

        private void AddPack(ScanPackTransferReceiveDTO result)
        {
            // Warning history is saved only here, after the pack has passed the location and alert
            // checks.
            if (_hasWarningAcknowledged)
            {
                CreateWarningHistory();
            }

            //If Quantity is 0 then default to 1
            if (result.Pack.Quantity == 0)
                result.Pack.Quantity = 1;

            result.Pack.DateTimeLoaded = this.GetCurrentDateAndTimeInRegion();

            // A scanned lot number overrides the pack's stored lot, and the duplicate lookup below
            // matches on this overridden lot.
            if (result.ScannedLotNumber != null)
            {
                result.Pack.LotNumber = (int) result.ScannedLotNumber;
            }

            // Reset scanned code as a new pack has been scanned
            ScannedCode = string.Empty;

            // See if the pack has already been added.  If it has not, add the new pack to the PackToReceive collection, otherwise
            // increment the quantity as the relation will be pack/hospital entry specific - also set IsLastScan flag doesn't apply if a quantity has just been updated.
            var viewModel = PacksToReceive.FirstOrDefault(p => p.PackId == result.Pack.PackId && p.Lot == result.Pack.LotNumber);

            // An existing row with the same PackId and lot means a trackable pack is rejected as
            // already added and its server record is annotated. A non-trackable pack instead adds
            // to that row's quantity: a row of 3 plus a scan of 2 becomes 5. The same pack with a
            // different lot gets its own row.
            if (viewModel != null)
            {
                if (result.Pack.IsTrackable)
                {
                    result.Status = ScanStatusEnum.Fail;
                    result.Information = "Already added";
                    UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                }
                else
                {
                    viewModel.Quantity = viewModel.Quantity + result.Pack.Quantity;
                    viewModel.IsLastScan = _scanType == ScannedEntityTypeEnum.Pack;
                }
                
            }
            else
            {
                // New rows go to the top of the list. Only trackable PackIds are recorded in
                // _addedPackIds.
                PacksToReceive.Insert(0, new PackViewModel(result, _scanType));
                if (result.Pack.IsTrackable)
                {
                    _addedPackIds.Add(result.Pack.PackId);
                }
            }

            // A single scan refreshes the result panel and the total at once. A batch pack leaves
            // the total for the end of the loop and publishes result.Pack.Id, which the batch
            // handler waits for before taking the next pack.
            if (_scanType == ScannedEntityTypeEnum.Pack)
            {
                LastScanResult = result;

                UpdateTotalQuantity();
                IsScanFocused = true;
            }
            else
            {
                EventAggregator.GetEvent<PackScannedEvent>().Publish(result.Pack.Id);
            }

        }
        #endregion

        #region AddFromInvoice
        /// <summary>
        /// Asks for a delivery note reference in QuickScanView. InvoiceSelected handles the answer;
        /// a null DTO only returns focus to the scan box.
        /// </summary>
        public void AddFromInvoice()
        {
	        var dto = new QuickScanDTO { UserPrompt = "Please enter the Delivery Note reference", ScanValue = string.Empty };

	        EventAggregator.GetEvent<QuickScanValueEvent>().Subscribe(InvoiceSelected);
	        this.NavigateToView("PopupRegion", "QuickScanView", null, dto);
		}

        private void InvoiceSelected(QuickScanDTO dto)
        {
            EventAggregator.GetEvent<QuickScanValueEvent>().Unsubscribe(InvoiceSelected);

            if (dto != null)
            {
                ShowDeliveryNoteContents(dto.ScanValue);
            }
            else
            {
                IsScanFocused = true;
            }        
        }

        /// <summary>
        /// The reference travels in the "Notes" query parameter and the workstation as region data.
        /// OnInvoiceResponse is subscribed to DeliveryNoteSelectionEvent before the view opens.
        /// </summary>
        private void ShowDeliveryNoteContents(string QuickText)
        {
            EventAggregator.GetEvent<DeliveryNoteSelectionEvent>().Subscribe(OnInvoiceResponse);

            UriQuery query = new UriQuery();                                                        
            query.Add("Notes", QuickText);                                                          
            this.NavigateToView("PopupRegion", "ConfirmDeliveryNoteReceiveView", query, this._transferWorkstation);
        }

        /// <summary>
        /// Splits the note's packs into those that can be added and trackable packs already in the
        /// list, then shows a summary. Example: packs with quantities 3 and 1 plus one duplicate
        /// trackable pack give "4 Items will be added." followed by the duplicate's code,
        /// description and reason. Once the summary closes, and if anything remains, the batch
        /// starts with _scanType set to Invoice.
        /// </summary>
        private void OnInvoiceResponse(ScanPackTransferReceiveListDTO results)
        {
            EventAggregator.GetEvent<DeliveryNoteSelectionEvent>().Unsubscribe(OnInvoiceResponse);

            if (results == null)
            {
	            IsScanFocused = true;
                return;
            }

            string message = string.Empty;
            bool addRemaining = true;
            List<PackBasicInfoDTO> failedPacks = new List<PackBasicInfoDTO>();
            _successfulPacks = new List<ScanPackTransferReceiveDTO>();
            
            // Check validation results and add to failed and successed list string
            foreach (var v in results.PacksToAdd)
            {
                if (v.Pack.IsTrackable && AlreadyAddedPack(v.Pack.PackId))
                {
                    PackBasicInfoDTO fp = new PackBasicInfoDTO
                    {
                        Comment = "Already Added to Receive list",
                        UniqueCode = v.Pack.UniqueCode,
                        Description = v.Pack.Description
                    };

                    failedPacks.Add(fp);
                }
                else
                    _successfulPacks.Add(v);
            }

            // Build success string
            if (_successfulPacks.Count == 0)
            {
                message += "There are no Items to add.";
                addRemaining = false;
            }
            else
            {
                message += _successfulPacks.Sum(x => x.Pack.Quantity) + " Items will be added.";
            }

            // Build failures string
            if (failedPacks.Any())
            {
                message += Environment.NewLine + Environment.NewLine;
                message += "The following failed validation checks:" + Environment.NewLine + Environment.NewLine;
                foreach (PackBasicInfoDTO fp in failedPacks)
                {
                    message += fp.UniqueCode + " - " + fp.Description + ": " + fp.Comment + Environment.NewLine;
                }
            }

            RaiseNotificationRequest("Validation Results for " + results.ReferenceCode, message,
                                     () =>
                                         {
                                             if (addRemaining)
                                             {
                                                 _scanType = ScannedEntityTypeEnum.Invoice;
                                                 _numberToAdd = _successfulPacks.Count();
                                                 ClearIsLastScanSetting();
                                                 AddPackFromInvoice();
                                             }
                                             else
                                             {
                                                 IsScanFocused = true;
                                             }
                                         });
        }

        /// <summary>
        /// Each call handles one pack and is re-entered from InvoicePackProcessed after that pack
        /// publishes PackScannedEvent. With three packs, _numberToAdd goes from 3 to 2 (index 2),
        /// then 1, then 0, and at -1 the total is refreshed. Packs are taken from the end, and each
        /// new row is inserted at the top, so the batch's first pack ends up at the top. The
        /// handler subscribes before OnPackScanned because a rejected duplicate publishes the event
        /// within that call.
        /// </summary>
        private void AddPackFromInvoice()
        {
            _numberToAdd--;

            if (_numberToAdd >= 0)
            {
                EventAggregator.GetEvent<PackScannedEvent>().Subscribe(InvoicePackProcessed);
	            OnPackScanned(_successfulPacks[_numberToAdd], true);
            }
            else
            {
                UpdateTotalQuantity();
                IsScanFocused = true;
            }
        }

        /// <summary>
        /// Unsubscribing before continuing keeps a single subscription alive, belonging to the pack
        /// currently in progress.
        /// </summary>
        private void InvoicePackProcessed(Guid packId)
        {
            EventAggregator.GetEvent<PackScannedEvent>().Unsubscribe(InvoicePackProcessed);

            AddPackFromInvoice();
        }
        #endregion

        #region AddFromTrolley
        public void AddFromTrolley()
        {
            CallScanTrolley();
        }

        /// <summary>
        /// The popup takes either a scanned trolley code or a button press that leads to choosing
        /// from the available trolleys; ScanTrolleySelected branches on ButtonSelected.
        /// </summary>
        private void CallScanTrolley()
        {
            var dto = new QuickScanDTO { UserPrompt = "Please scan the Trolley barcode", ScanValue = string.Empty, ButtonText = "Select Despatch Trolley"};

            EventAggregator.GetEvent<QuickScanValueEvent>().Subscribe(ScanTrolleySelected);
            this.NavigateToView("PopupRegion", "QuickScanWithButtonView", null, dto);
        }

        private void ScanTrolleySelected(QuickScanDTO dto)
        {
            this.EventAggregator.GetEvent<QuickScanValueEvent>().Unsubscribe(this.ScanTrolleySelected);

            if (dto != null)
            {
                // The button route opens the trolley list instead of using any typed value.
                if (dto.ButtonSelected)
                {
                    this.CallSelectTrolley();
                    return;
                }

                this.DispatchGetTrolleyRequest(dto.ScanValue);
            }
            else
            {
                IsScanFocused = true;
            }
        }

        /// <summary>
        /// The trolley list passed to the popup is _editedTrolleyList. The confirmed content is
        /// cast to Guid, the id of the chosen trolley.
        /// </summary>
        private void CallSelectTrolley()
        {
            // Show popup for trolley selection and pass in data
            _selectTrolley.Raise(
                new Confirmation { Title = "Select Despatch Trolley", Content = new SelectedTrolleyList() { Trolleys = _editedTrolleyList } },
                confirmation =>
                {
                    if (confirmation.Confirmed && confirmation.Content != null)
                    {
                        this.CheckTrolleyTransferPoint((Guid)confirmation.Content);
                    }
                    else
                    {
                        IsScanFocused = true;
                    }
                });
        }

        /// <summary>
        /// Resolves the picked id to its code in _trolleyList and sends it through the same request
        /// as a scanned code, so both routes go through the same server checks.
        /// </summary>
        private void CheckTrolleyTransferPoint(Guid trolleyId)
        {
            this.DispatchGetTrolleyRequest(this._trolleyList.FirstOrDefault(x => x.Id == trolleyId).UniqueCode);
        }

        #region SelectedTrolleyList Class
        /// <summary>
        /// Carries the trolley list into the selection popup as the Confirmation content.
        /// </summary>
        public sealed class SelectedTrolleyList
        {
            public IEnumerable<TrolleyHeaderDTO> Trolleys { get; set; }
        }
        #endregion

        /// <summary>
        /// A blank trolley code sends no request.
        /// </summary>
        private void DispatchGetTrolleyRequest(string trolleyCode)
        {
	        if(string.IsNullOrWhiteSpace(trolleyCode))
				return;
			
            DataService.DispatchRequest<GetTrolleyForRecieveRequest, TrolleyScanResponse>(
                new GetTrolleyForRecieveRequest
                {
                    ScannedCode = trolleyCode
                },
                response =>
                {
                    ClearIsLastScanSetting();
                    OnTrolleyScanned(response.ScanTrolleyResult, trolleyCode);
                });
        }

        /// <summary>
        /// Any status other than Success or Warning is handled as a failure, including values not
        /// listed here.
        /// </summary>
        private void OnTrolleyScanned(ScanTrolleyResultDTO result, string scannedCode)
        {
            _trolleyWarningDTO = null;

            switch (result.Status)
            {
                case ScanStatusEnum.Fail:
                default:
                    OnFailedTrolleyScan(result, scannedCode);
                    break;

                case ScanStatusEnum.Success:
                    OnSuccessfulTrolleyScan(result);
                    break;

                case ScanStatusEnum.Warning:
                    OnWarningTrolleyScan(result);
                    break;
            }
        }

        /// <summary>
        /// Example: Information "X" and scanned code "T1" produce three lines: the failure text,
        /// "Details: X" and "Scanned: T1".
        /// </summary>
        private void OnFailedTrolleyScan(ScanTrolleyResultDTO scanResult, string scannedCode)
        {
            string message = "The scanning of the Trolley failed.";
            if (scanResult.Information != null)
            {
                message = message + "\nDetails: " + scanResult.Information;
            }

            if (!string.IsNullOrWhiteSpace(scannedCode))
            {
                message = message + "\nScanned: " + scannedCode;
            }

            RaiseNotificationRequest("Failed", message,
                                     () => {  IsScanFocused = true;  });
        }

        private void OnSuccessfulTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            ShowTrolleyContents(scanResult.Trolley.Id);
        }

        /// <summary>
        /// Subscribes OnTrolleyContentsResponse to TransferReceiveTrolleyEvent, then opens the
        /// trolley contents popup with the trolley id in the "id" query parameter and the
        /// workstation as region data.
        /// </summary>
        private void ShowTrolleyContents(Guid trolleyId)
        {
            EventAggregator.GetEvent<TransferReceiveTrolleyEvent>().Subscribe(this.OnTrolleyContentsResponse);
            UriQuery query = new UriQuery();
            query.Add("id", trolleyId.ToString());
            this.NavigateToView("PopupRegion", "TransferReceivePackTrolleyView", query, this._transferWorkstation);
        }

        /// <summary>
        /// Follows the same steps as OnInvoiceResponse, with the trolley's description in the title
        /// and _scanType set to Trolley for the batch.
        /// </summary>
        private void OnTrolleyContentsResponse(ScanPackTransferReceiveTrolleyListDTO results)
        {
            this.EventAggregator.GetEvent<TransferReceiveTrolleyEvent>().Unsubscribe(this.OnTrolleyContentsResponse);

            if (results == null)
            {
                IsScanFocused = true;
                return;
            }

            string message = string.Empty;
            bool addRemaining = true;
            List<PackBasicInfoDTO> failedPacks = new List<PackBasicInfoDTO>();
            _successfulPacks = new List<ScanPackTransferReceiveDTO>();

            // Check validation results and add to failed and successed list string
            foreach (var v in results.PacksToAdd)
            {
                if (v.Pack.IsTrackable && AlreadyAddedPack(v.Pack.PackId))
                {
                    PackBasicInfoDTO fp = new PackBasicInfoDTO
                    {
                        Comment = "Already Added to Receive list",
                        UniqueCode = v.Pack.UniqueCode,
                        Description = v.Pack.Description
                    };

                    failedPacks.Add(fp);
                }
                else
                    _successfulPacks.Add(v);
            }

            // Build success string
            if (_successfulPacks.Count == 0)
            {
                message += "There are no Items to add.";
                addRemaining = false;
            }
            else
            {
                message += _successfulPacks.Sum(x => x.Pack.Quantity) + " Items will be added.";
            }

            // Build failures string
            if (failedPacks.Any())
            {
                message += Environment.NewLine + Environment.NewLine;
                message += "The following failed validation checks:" + Environment.NewLine + Environment.NewLine;
                foreach (PackBasicInfoDTO fp in failedPacks)
                {
                    message += fp.UniqueCode + " - " + fp.Description + ": " + fp.Comment + Environment.NewLine;
                }
            }

            RaiseNotificationRequest("Validation Results for " + results.Trolley.Description, message,
                                     () =>
                                         {
                                             if (addRemaining)
                                             {
                                                 _scanType = ScannedEntityTypeEnum.Trolley;
                                                 _numberToAdd = _successfulPacks.Count();
                                                 ClearIsLastScanSetting();
                                                 AddPacksFromTrolley();
                                             }
                                             else
                                             {
                                                 IsScanFocused = true;
                                             }
                                         });
        }

        /// <summary>
        /// Same countdown as AddPackFromInvoice, re-entered through TrolleyPackProcessed after each
        /// pack publishes PackScannedEvent.
        /// </summary>
        private void AddPacksFromTrolley()
        {
            _numberToAdd--;

            if (_numberToAdd >= 0)
            {
                EventAggregator.GetEvent<PackScannedEvent>().Subscribe(TrolleyPackProcessed);
				OnPackScanned(_successfulPacks[_numberToAdd], true);
            }
            else
            {
                UpdateTotalQuantity();
                IsScanFocused = true;
            }
        }

        private void TrolleyPackProcessed(Guid packId)
        {
            EventAggregator.GetEvent<PackScannedEvent>().Unsubscribe(TrolleyPackProcessed);

            AddPacksFromTrolley();
        }

        /// <summary>
        /// Assigning a new list also resets _editedTrolleyList to it, recomputes _allowTrolley from
        /// its count and refreshes the add-from-trolley command.
        /// </summary>
        public IEnumerable<TrolleyHeaderDTO> TrolleyList
        {
            get { return _trolleyList; }
            set
            {
                if (_trolleyList != value)
                {
                    _trolleyList = value;
                    _editedTrolleyList = _trolleyList;
                    _allowTrolley = _editedTrolleyList.Count() > 0;
                    _addFromTrolleyCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged(() => TrolleyList);
                }
            }
        }

        private void OnWarningTrolleyScan(ScanTrolleyResultDTO scanResult)
        {
            TrolleyWarning(scanResult);
        }

        /// <summary>
        /// Fetches the warning text for the trolley from the server before TrolleyWarningView is
        /// shown.
        /// </summary>
        private void TrolleyWarning(ScanTrolleyResultDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (long)result.EnumeratedWarningValue,
                        Type = EnumeratedTypeEnum.Warning,
                        Notifications = result.Notifications,
                        EntityType = TrackedEntityTypeEnum.Trolley,
                        EntityId = result.Trolley.Id
                    }
                },
                response =>
                {
                    RaiseTrolleyWarningScreen(response.Entity, result);
                });
        }

        /// <summary>
        /// The popup receives a TrolleyWarningDTO that combines the trolley's identity with the
        /// fetched warning text. TrollleyWarningConfirmed is subscribed before navigating.
        /// </summary>
        private void RaiseTrolleyWarningScreen(WarningDTO dto, ScanTrolleyResultDTO result)
        {
            TrolleyWarningDTO trolleyWarningDTO = new TrolleyWarningDTO
            {
                TrolleyId = result.Trolley.Id,
                UniqueCode = result.Trolley.UniqueCode,
                Description = result.Trolley.Description,
                EnumeratedValue = dto.EnumeratedValue,
                WarningDescription = dto.WarningDescription,
                WarningEnumerationType = dto.WarningEnumerationType
            };

            SoundPlayerService.PlaySound("Failure.wav");
            EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Subscribe(TrollleyWarningConfirmed);

            this.RegionManager.Regions["PopupRegion"].Context = trolleyWarningDTO;
            this.RegionManager.RequestNavigate("PopupRegion", "TrolleyWarningView");
        }

        /// <summary>
        /// A returned DTO means the warning was accepted: it is saved to history, and the trolley's
        /// contents open just as after a successful scan. A null DTO ends the flow here without
        /// moving focus back to the scan box.
        /// </summary>
        private void TrollleyWarningConfirmed(TrolleyWarningDTO dto)
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<TrolleyWarningDTO>>().Unsubscribe(this.TrollleyWarningConfirmed);
            _trolleyWarningDTO = dto;

            if (dto != null)
            {
				//Save to history
                DataService.DispatchRequest<SaveTrolleyWarningRequest, EmptyResponse>(
                    new SaveTrolleyWarningRequest
                    {
                        Entity = dto
                    });

                this.ShowTrolleyContents((Guid)dto.TrolleyId);
            }
        }

        #endregion

        #region ScannedCodeValidated
        /// <summary>
        /// Raised when a scanned code has been processed.
        /// </summary>
        public InteractionRequest<Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification> ScannedCodeValidated { get; private set; }
        #endregion

        #region EditQuantityRequest
        /// <summary>
        /// Raised when a request is made to edit the quantity
        /// </summary>
        public IInteractionRequest EditQuantityRequest
        {
            get
            {
                return _editQuantityRequest;
            }
        }
        #endregion

        #region SelectTrolley
        /// <summary>
        /// Raised when a request is made to select a trolley
        /// </summary>
        public IInteractionRequest SelectTrolley
        {
            get { return _selectTrolley; }
        }
        #endregion

        #region SelectOffsiteStoreLocation
        /// <summary>
        /// Raisde when a request is made to select a store location for offsite packs
        /// </summary>
        public IInteractionRequest SelectOffsiteStoreLocation
        {
            get { return _selectOffsiteStoreLocation; }
        }
        #endregion

        #region ConfirmInteractionRequest
        /// <summary>
        /// Raised when a request is made to confirm
        /// </summary>
        public IInteractionRequest ConfirmInteractionRequest
        {
            get
            {
                return _confirmInteractionRequest;
            }
        }
        #endregion

        /// <summary>
        /// Raised when a request is made to display the warning word screen
        /// </summary>
        public IInteractionRequest LargeNotificationView => this._largeNotificationView;

        #region Overrides

        /// <summary>
        /// Enum.Parse throws if the stored level setting names no TransferPointLevelEnum member.
        /// The available trolleys for the workstation's transfer point are requested here and reach
        /// TrolleyList only when the response reports success.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            //Reset added pack ids
	        _addedPackIds = new List<Guid>();
			
            //Get setting for location top level type
            _validationLevel = (TransferPointLevelEnum)Enum.Parse(typeof(TransferPointLevelEnum), this.SettingService.GetStringSetting(SettingEnum.ReceiveTransferPointLevelCode));

            //Get setting for whether we check a location at all
            _checkLocation = this.SettingService.GetBooleanSetting(SettingEnum.ReceiveTransferCheckLocation);

            DataService.DispatchRequest<GetAvailableTrolleyListForTransferReceiveRequest, TrolleyListResponse>(
                    new GetAvailableTrolleyListForTransferReceiveRequest { TransferPointId = this._transferWorkstation.TransferPointId },
                    response =>
                    {
                        if (response.IsSuccess)
                        {
                            this.TrolleyList = response.Entities;
                        }
                    });
        }

        /// <summary>
        /// The workstation and a fresh _trolleysToEmpty are set before the base call, so whatever
        /// the base runs during navigation already sees them. The total is reset in the field
        /// without a change notification.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            this._transferWorkstation = this.GetDataFromRegionContext<TransferWorkstationDTO>();

            // Initialize the collection of trolleys to clear from the database after receive
            this._trolleysToEmpty = new List<Guid>();

            base.OnNavigatedToView(navigationContext, callback);
            this.Operator = this.AuthorizationService.OperatorFullName;

            if (_transferWorkstation != null)
                ReceiveTypeLabel = "Receive to " + _transferWorkstation.TransferPointName;

            this._totalQuantity = 0;

            IsScanFocused = true;
        }

        /// <summary>
        /// Called when [navigate to view for adding].
        /// </summary>
        protected override void OnNavigateToViewForAdding()
        {
            // Clears the scan box and the result panel for a new receipt.
            base.OnNavigateToViewForAdding();

            Title = "Receive Items";
            ScannedCode = null;
            LastScanResult = null;
        }

        protected override void CreateDefaultModel()
        {
            this.Model = new TransferReceiveDTO();
        }

        protected override PermissionEnum GetSavePermission()
        {
            return PermissionEnum.TransferReceiveSave;
        }

        /// <summary>
        /// Sends the model together with the trolley ids to empty, and hands the saved entity from
        /// the response to onSaved.
        /// </summary>
        protected override void DispatchSaveRequest(Action<TransferReceiveDTO> onSaved)
        {
            DataService.DispatchRequest<SaveTransferReceiveRequest, TransferReceiveResponse>(
                new SaveTransferReceiveRequest
                {
	                Entity = Model,
	                TrolleysToEmpty = this._trolleysToEmpty
	                
                },
                response =>
                {
                    onSaved(response.Entity);
                });
        }

        #endregion

        #region PackViewModel

        /// <summary>
        /// Wraps one scan result as a list row. Most properties read and write straight through to
        /// the wrapped Pack DTO, so edits made here are exactly what SaveReceivePack sends. A row's
        /// identity is the scan result's Id plus its lot, and Equals and GetHashCode follow that
        /// identity for Remove and Except.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            private readonly ScanPackTransferReceiveDTO _model;
            private bool _isLastScan;
            private ForeignKeyItem _locationDesc;
            private ScannedEntityTypeEnum _scanType;

            public PackViewModel(ScanPackTransferReceiveDTO model, ScannedEntityTypeEnum scanType)
            {
                this._model = model;
                // Without a new Id, rows whose scan Id is Guid.Empty and that share a lot would
                // compare equal, and Remove or Except could match the wrong row.
                if (_model.Id == Guid.Empty)
                {
                    _model.Id = Guid.NewGuid();
                }

                _scanType = scanType;

                // Only single scans start highlighted as the last scan; rows from a batch start
                // without the highlight.
                if (scanType == ScannedEntityTypeEnum.Pack)
                {
                    this.IsLastScan = true;
                }
            }

            public ScanPackTransferReceiveDTO Model { get { return this._model; } }

            #region Pack
            public PackTrackingTransferReceiveDTO Pack { get { return this._model.Pack; } }

            #endregion

            #region
            public Guid Id { get { return this._model.Id; } }
            #endregion

            #region
            public Guid PackId { get { return this._model.Pack.PackId; } }
            #endregion

            #region ScanType
            public ScannedEntityTypeEnum ScanType { get { return _scanType; } }
            #endregion

            #region DateLoaded Property

            public DateTime? DateTimeLoaded
            {
                get { return this._model.Pack.DateTimeLoaded; }
                set
                {
                    if (this._model.Pack.DateTimeLoaded != value)
                    {
                        this._model.Pack.DateTimeLoaded = value;
                        this.RaisePropertyChanged(() => this.DateTimeLoaded);
                    }
                }
            }

            #endregion

            #region PackItemType Property

            public string PackItemType
            {
                get { return this._model.Pack.PackItemType; }
                set
                {
                    if (this._model.Pack.PackItemType != value)
                    {
                        this._model.Pack.PackItemType = value;
                        this.RaisePropertyChanged(() => this.PackItemType);
                    }
                }
            }

            #endregion

            #region UniqueCode Property

            public string UniqueCode
            {
                get { return this._model.Pack.UniqueCode; }
                set
                {
                    if (this._model.Pack.UniqueCode != value)
                    {
                        this._model.Pack.UniqueCode = value;
                        this.RaisePropertyChanged(() => this.UniqueCode);
                    }
                }
            }

            #endregion

            #region UserCode Property

            public string UserCode
            {
                get { return this._model.Pack.UserCode; }
                set
                {
                    if (this._model.Pack.UserCode != value)
                    {
                        this._model.Pack.UserCode = value;
                        this.RaisePropertyChanged(() => this.UserCode);
                    }
                }
            }

            #endregion

            #region Description Property

            public string Description
            {                
                get { return this._model.Pack.Description; }
                set
                {
                    if (this._model.Pack.Description != value)
                    { 
                        this._model.Pack.Description = value;
                        this.RaisePropertyChanged(() => this.Description);
                    }
                }
            }

            #endregion

            #region GIAI Property

            public string GIAI
            {
                get { return this._model.Pack.GIAI; }
                set
                {
                    if (this._model.Pack.GIAI != value)
                    {
                        this._model.Pack.GIAI = value;
                        this.RaisePropertyChanged(() => this.GIAI);
                    }
                }
            }

            #endregion

            #region Quantity Property
            public int Quantity
            {
                get { return this._model.Pack.Quantity; }
                set
                {
                    if (this._model.Pack.Quantity != value)
                    {
                        this._model.Pack.Quantity = value;
                        this.RaisePropertyChanged(() => this.Quantity);
                    }
                }
            }

            #endregion

            #region DefaultTransferPoint Property
            public string DefaultTransferPoint
            {
                get { return this._model.Pack.DefaultTransferPointName; }
                set
                {
                    if (this._model.Pack.DefaultTransferPointName != value)
                    {
                        this._model.Pack.DefaultTransferPointName = value;
                        this.RaisePropertyChanged(() => this.DefaultTransferPoint);
                    }
                }
            }

            #endregion

            #region Lot Property
            public int Lot
            {
                get { return this._model.Pack.LotNumber; }
                set
                {
                    if (this._model.Pack.LotNumber != value)
                    {
                        this._model.Pack.LotNumber = value;
                        this.RaisePropertyChanged(() => this.Lot);
                    }
                }
            }
            #endregion

            #region IsLastScan Property
            public bool IsLastScan
            {
                get { return _isLastScan; }
                set
                {
                    if (_isLastScan != value)
                    {
                        _isLastScan = value;
                        RaisePropertyChanged(() => IsLastScan);
                    }
                }
            }

            #endregion

            #region IsTrackable Property
            public bool IsTrackable => this._model.Pack.IsTrackable;
            #endregion

            #region LocationDesc Property

            public string LocationDesc => _locationDesc != null ? _locationDesc.Description : "";

            /// <summary>
            /// Write-only. Setting it stores the location for display and copies its Id into the
            /// pack's StoreLocationId. LocationDesc shows an empty string until a location is set.
            /// </summary>
            public ForeignKeyItem SetLocationDesc
            {
                set
                {
                    if (_locationDesc != value)
                    {
                        this._locationDesc = value;
                        this._model.Pack.StoreLocationId = value.Id;
                        this.RaisePropertyChanged(() => this.LocationDesc);
                    }
                }
            }

            #endregion

            /// <summary>
            /// Two rows are equal when they share the scan Id and lot number. GetHashCode uses only
            /// the Id, which stays consistent because equal rows always share it.
            /// </summary>
            public override bool Equals(object obj)
            {
                var pvm = obj as PackViewModel;
                if (pvm != null)
                {
                    if (_model.Id.Equals(pvm._model.Id))
                        return _model.Pack.LotNumber.Equals(pvm._model.Pack.LotNumber);
                }

                return false;
            }

            public override int GetHashCode()
            {
                return _model.Id.GetHashCode();
            }
        }

        #endregion
    }
}
