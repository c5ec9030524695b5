/*
 * Drives a screen where an operator scans packs into a despatch area, builds a list of rows and
 * saves them in one request. Each scan goes to the server, and the reply is routed by status to
 * failure display, a warning popup or pack-alert checks. Every accepted result ends in AddPack,
 * which merges or inserts a row and recomputes the total. Rows can be edited, removed or given a
 * store location through interaction requests that the view answers. Confirming copies the rows
 * into Models and calls the base Save, whose request override clears the list once the server
 * replies.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Despatch.Interactivity;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.Despatch.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Generic;
using System.Text;
using System;
using System.Collections.ObjectModel;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Common.Responses.Core;
using Microsoft.Practices.Prism.Interactivity;
using Confirmation = Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    [Export(typeof(IDespatchReceivePackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class DespatchReceivePackViewModel : EditListViewModel<DespatchReceiveDTO>, IDespatchReceivePackViewModel
    {
        /// <summary>
        /// Used here only to fetch the store locations for the operator's default site.
        /// </summary>
        private readonly IDespatchDataService _despatchDataService;

        /// <summary>
        /// The operator's full name, set each time the view is navigated to.
        /// </summary>
        private string _operator;

        /// <summary>
        /// Holds the code after the scan modifier has been applied, not the raw value typed or
        /// scanned.
        /// </summary>
        private string _scannedCode;

        /// <summary>
        /// Sent with the next scan request as IsLookupCode. It is set by SetSelectedScannedCode and
        /// reset in every scan response callback, so only one request carries it.
        /// </summary>
        private bool _isLookupCode;

        /// <summary>
        /// Sum of row quantities. UpdateTotalQuantity recomputes it from scratch rather than
        /// adjusting it step by step.
        /// </summary>
        private int _totalQuantity;

        /// <summary>
        /// The first item of SelectedPacks, or the single selected row. The edit and remove
        /// commands depend on it.
        /// </summary>
        private PackViewModel _selectedPack;

        /// <summary>
        /// Multi-selection handed in by the view. A null value reads back as an empty sequence.
        /// </summary>
        private IEnumerable<PackViewModel> _selectedPacks;

        /// <summary>
        /// The most recent result handled by HandleScanResults. It is cleared to null when the
        /// screen opens for adding.
        /// </summary>
        private ScanPackResultDTO _lastScanResult;

        /// <summary>
        /// Edit and remove state is refreshed from the SelectedPack setter.
        /// </summary>
        private readonly DelegateCommand _editQuantityCommand;
        private readonly DelegateCommand _removePackCommand;

        /// <summary>
        /// Cancel is always executable. Confirm needs at least one row and is refreshed after
        /// scans, after removing the last row and after saves.
        /// </summary>
        private readonly DelegateCommand _cancelReceiveCommand;
        private readonly DelegateCommand _confirmReceiveCommand;

        /// <summary>
        /// Store location needs permission plus a trackable pack in the selection. Scan sends the
        /// current code whenever it runs.
        /// </summary>
        private readonly DelegateCommand _addPackToStoreLocationCommand;
        private readonly DelegateCommand _scanCommand;
        private readonly DelegateCommand _LocatePackCommand;

        /// <summary>
        /// Each request is exposed through an IInteractionRequest property so the view can show the
        /// dialog and invoke the callback passed to Raise.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest = new InteractionRequest<Confirmation>();
        private readonly InteractionRequest<Confirmation> _largeNotificationView = new InteractionRequest<Confirmation>();
        private readonly InteractionRequest<Confirmation> _selectDespatchStoreLocation = new InteractionRequest<Confirmation>();
        private readonly InteractionRequest<Confirmation> _confirmInteractionRequest = new InteractionRequest<Confirmation>();

        /// <summary>
        /// Rows shown to the user, newest first, because AddPack inserts new rows at index 0.
        /// </summary>
        private ObservableCollection<PackViewModel> _packsToReceive;

        /// <summary>
        /// Heading text, set to a fixed label on navigation.
        /// </summary>
        private string _issueTypeLabel;

        // Track pack ids in case someone removes or changes lot on pack, we can remove from the added pack ids
        // so that it's not permanently blocked.
        private List<Guid> _addedPackIds;

        /// <summary>
        /// These callbacks are stored while the warning popup is open. The answer arrives later
        /// through the event aggregator, and WarningConfirmed resumes the alert check with them.
        /// </summary>
        private Action<ScanPackResultDTO> _noAlertFoundCallback;

        private Action<bool, string, ScanPackResultDTO> _alertFoundCallback;

        /// <summary>
        /// True only after the user accepts a warning for the current scan. OnPackScanned resets
        /// it, so a later scan does not save history for an earlier warning.
        /// </summary>
        private bool _hasWarningAcknowledged;

        /// <summary>
        /// MEF builds the view model through this constructor and injects the data and settings
        /// services.
        /// </summary>
        [ImportingConstructor]
        public DespatchReceivePackViewModel(IDespatchDataService despatchDataService, ISettingsService settingsService)
        {
            _despatchDataService = despatchDataService;

            _editQuantityCommand = new DelegateCommand(EditQuantity, CanEditQuantity);
            _removePackCommand = new DelegateCommand(RemovePack, CanRemovePack);
            _cancelReceiveCommand = new DelegateCommand(CancelReceive);
            _confirmReceiveCommand = new DelegateCommand(ReceivePack, CanReceivePack);
            _addPackToStoreLocationCommand = new DelegateCommand(AddPackToStoreLocation, CanAddPackToStoreLocation);
            _scanCommand = new DelegateCommand(DispatchGetPackRequest);
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);
            // The row list is created once and never replaced, so bindings to PacksToReceive stay
            // valid.
            _packsToReceive = new ObservableCollection<PackViewModel>();
            _addedPackIds = new List<Guid>();
            ScannedCodeValidated = new InteractionRequest<Notification>();

            // The colour converters are shared singleton instances, so assigning the settings
            // service here changes it for every binding that uses them.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        public bool IsEditQuantityVisible
        {
            // Hidden whenever the SplitByLot setting is on. The setting is read again on every
            // get.
            get { return !SettingService.GetBooleanSetting(SettingEnum.SplitByLot); }
        }

        public bool IsStoreLocationEnabled
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.EnableReceiveStoreLocation); }
        }

        /// <summary>
        /// Every item must be a PackViewModel, or Cast throws as soon as the setter enumerates the
        /// sequence with Any.
        /// </summary>
        public void SetSelectedPacks(IEnumerable selection)
        {
            SelectedPacks = selection.Cast<PackViewModel>();
        }

        public IEnumerable<PackViewModel> SelectedPacks
        {
            get { return _selectedPacks ?? Enumerable.Empty<PackViewModel>(); }
            set
            {
                // This is a reference comparison, so a new sequence object passes even when it
                // holds the same rows.
                if (_selectedPacks != value)
                {
                    _selectedPacks = value;

                    if (_selectedPacks.Any())
                    {
                        // Writes the backing field directly, so the SelectedPack setter's refresh
                        // of the edit and remove commands does not run here. Only the
                        // store-location command is refreshed below.
                        _selectedPack = _selectedPacks.FirstOrDefault();
                    }
                    else
                    {
                        _selectedPack = null;
                    }

                    RaisePropertyChanged(() => SelectedPack);
                    RaisePropertyChanged(() => SelectedPacks);
                    _addPackToStoreLocationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #region IDespatchReceivePackViewModel Members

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

        public string IssueTypeLabel
        {
            get { return _issueTypeLabel; }
            set
            {
                if (_issueTypeLabel != value)
                {
                    _issueTypeLabel = value;
                    RaisePropertyChanged(() => IssueTypeLabel);
                }
            }
        }


        /// <summary>
        /// Gets the current send's total sent quantity.
        /// </summary>
        public int TotalQuantity
        {
            get { return _totalQuantity; }
        }

        /// <summary>
        /// Gets or sets the barcode found on the pack
        /// </summary>
        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                if (_scannedCode != value)
                {
                    // The comparison above is against the stored, modified code. When the modifier
                    // reports auto-enter, the scan command runs at once and reads the updated
                    // ScannedCode.
                    var result = AuthorizationService.ScanValueApplyModifier(value);

                    _scannedCode = result.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    if (result.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Shown on the results area. AlertFound and WarningConfirmed may change the status on the
        /// same object before it is assigned here.
        /// </summary>
        public ScanPackResultDTO LastScanResult
        {
            get { return _lastScanResult; }
            set
            {
                if(_lastScanResult != value)
                {
                    _lastScanResult = value;
                    RaisePropertyChanged(() => LastScanResult);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected pack.
        /// </summary>
        /// <value>The selected pack.</value>
        public PackViewModel SelectedPack
        {
            // Setting it refreshes the edit, remove and store-location commands, so their enabled
            // state follows the selection.
            get { return _selectedPack; }
            set
            {
                if (_selectedPack != value)
                {
                    _selectedPack = value;
                    RaisePropertyChanged(() => SelectedPack);
                    _editQuantityCommand.RaiseCanExecuteChanged();
                    _removePackCommand.RaiseCanExecuteChanged();
                    _addPackToStoreLocationCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<PackViewModel> PacksToReceive
        {
            get { return _packsToReceive; }
        }

        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribes first, so each subscription handles exactly one lookup result.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            // A null result means no code was picked. The scan box still gets focus back.
            if (result != null)
            {
                // Marks the next request as a lookup. The flag is cleared when the server response
                // arrives. The modifier is applied without its auto-enter, so only the DoScan below
                // dispatches.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }

            IsScanFocused = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether Scan is focused.
        /// </summary>
        ///<value>
        ///<c>true</c> if Scan is focused; otherwise, <c>false</c>.
        ///</value>
        private bool _isScanFocused;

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

        /// <summary>
        /// Gets the scan pack command.
        /// </summary>
        public ICommand DoScan
        {
            get
            {
                return _scanCommand;
            }
        }

        /// <summary>
        /// Runs LocateScanPacks, which is not guarded by a can-execute check.
        /// </summary>
        public ICommand LocatePack
        {
            get
            {
                return _LocatePackCommand;
            }
        }

        /// <summary>
        /// Gets the edit issue quantity command.
        /// </summary>
        public ICommand EditQuantityCommand
        {
            get
            {
                return _editQuantityCommand;
            }
        }

        /// <summary>
        /// Gets the remove pack command.
        /// </summary>
        /// <value>The remove pack command.</value>
        public ICommand RemovePackCommand
        {
            get
            {
                return _removePackCommand;
            }
        }

        /// <summary>
        /// Gets the cancel receive command.
        /// </summary>
        /// <value>The cancel receive command.</value>
        public ICommand CancelReceiveCommand
        {
            get
            {
                return _cancelReceiveCommand;
            }
        }

        /// <summary>
        /// Gets the receive pack command.
        /// </summary>
        /// <value>The receive pack command.</value>
        public ICommand ConfirmReceiveCommand
        {
            get
            {
                return _confirmReceiveCommand;
            }
        }

        /// <summary>
        /// Gets the add pack to store location command.
        /// </summary>
        public ICommand AddPackToStoreLocationCommand
        {
            get
            {
                return _addPackToStoreLocationCommand;
            }
        }

        #endregion

        #region Command Methods

        private bool CanEditQuantity()
        {
            // Needs a selected row whose pack is not trackable.
            return SelectedPack != null && !SelectedPack.Model.Pack.IsTrackable;
        }

        private void EditQuantity()
        {
            // Guards against execution from code while the command would be disabled. Each command
            // method below follows the same pattern.
            if (!CanEditQuantity())
            {
                throw new InvalidOperationException();
            }

            // The dialog starts with the row's current quantity. The value it returns is written
            // straight to the row, with no range check in this method.
            _editQuantityRequest.Raise(
                new Confirmation
                {
                    Title = "Edit Quantity",
                    Content = new EditQuantityDespatchData
                    {
                        Quantity = SelectedPack.Quantity,
                        InformationMessage = "Note - Items will be recorded with the same lot number, with no separate check if the Item has been autoclaved"
                    }
                },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        var editResults = (EditQuantityDespatchData)confirmation.Content;

                        SelectedPack.Quantity = editResults.Quantity;

                        // For example, rows of 3 and 2 with the 3 edited to 5 give a total of 7.
                        UpdateTotalQuantity();
                    }

                    // Focus returns to the scan box whether or not the edit was confirmed.
                    IsScanFocused = true;
                });
        }

        private bool CanRemovePack()
        {
            return SelectedPack != null;
        }

        private void RemovePack()
        {
            if (!CanRemovePack())
            {
                throw new InvalidOperationException();
            }

            RaiseConfirmInteractionRequest(
               "Remove Item",
               string.Format("Are you sure you wish to remove the item '{0}'?", SelectedPack.Description),
               c =>
               {


                    if (c)
                    {
                        // With one row left, the list is cleared and the confirm command is
                        // refreshed so it disables. Removing from a longer list leaves rows
                        // behind, so the command stays enabled.
                        if (PacksToReceive.Count == 1)
                        {
                            // A row's tracking Id and pack Id hold the same value because AddPack
                            // copies the pack Id into the tracking Id, so both branches remove the
                            // same kind of entry.
                            _addedPackIds.Remove(PacksToReceive[0].Model.Id);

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

                    // Focus returns to the scan box whether or not the removal was confirmed.
                    IsScanFocused = true;

                });
            
        }

        private bool CanCancelReceive()
        {
            return true;
        }

        /// <summary>
        /// Cancels the receiving of packs, raises a confirmation request to confirm with the user.
        /// </summary>
        private void CancelReceive()
        {
            if (!CanCancelReceive())
            {
                throw new InvalidOperationException();
            }

            // Prompts only when rows exist. An empty list goes straight back without a prompt.
            if (PacksToReceive.Count > 0)
            {
                RaiseConfirmInteractionRequest(
                   "Cancel Receive In Despatch",
                   "Are you sure you wish to cancel the receiving of Items into Despatch?",
                   c =>
                   {
                       if (c)
                       {
                           // Rows are discarded without saving before navigating back.
                           _addedPackIds.Clear();
                           PacksToReceive.Clear();

                           GoBack();
                       }

                   });

                return;
            }

            GoBack();
        }

        /// <summary>
        /// True while at least one row exists. Zero rows disable the confirm command.
        /// </summary>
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
            {
                throw new InvalidOperationException();
            }

            // Models is rebuilt from the current rows on each confirm, so models from an earlier
            // attempt are not kept.
            Models = new Collection<DespatchReceiveDTO>();

            foreach (var p in PacksToReceive)
            {
                // Status is written to the tracking DTO, which is the same object placed in
                // ReceivePackTracking below.
                p.Status = TrackedEntityStatusEnum.Despatched;

                // StoreLocationId is null for rows with no location and for rows given the empty
                // "No store location" choice.
                Models.Add(new DespatchReceiveDTO { ReceivePackTracking = p.Model, StoreLocationId = p.StoreLocationId });
            }

            // Tracked ids and rows are cleared once the save has answered. Save is handed the
            // models built above.
            Save();
        }

        private void UpdateTotalQuantity()
        {
            // Recounts over all rows from zero, so an empty list gives a total of zero.
            _totalQuantity = 0;

            foreach (var p in PacksToReceive)
            {
                _totalQuantity += p.Quantity;
            }

            RaisePropertyChanged(() => TotalQuantity);
        }

        private bool CanAddPackToStoreLocation()
        {
            // Requires the permission and at least one trackable pack. A mixed selection passes,
            // and the non-trackable packs are filtered out later.
            if (AuthorizationService.HasPermission(PermissionEnum.AddPackToStoreLocation) && SelectedPacks.Any())
            {
                foreach (PackViewModel p in SelectedPacks)
                {
                    if (p.IsTrackable)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void AddPackToStoreLocation()
        {
            if (!CanAddPackToStoreLocation())
            {
                throw new InvalidOperationException();
            }

            // Non-trackable packs in the selection are collected so they can be listed to the user
            // and skipped when the location is applied.
            var inValidPacks = SelectedPacks.Where(x => !x.IsTrackable).ToList();

            if (inValidPacks.Any())
            {
                ConfirmNonValidPacks(inValidPacks);
                return;
            }

            // The list is empty on this path, so every selected pack receives the chosen location.
            SelectStoreLocation(inValidPacks);
        }

        private void SelectStoreLocation(List<PackViewModel> inValidPacks)
        {
            // Fetches the locations for the operator's default site asynchronously. The dialog
            // opens from the callback.
            _despatchDataService.GetDespatchStoreLocationsForSiteLocation(list =>
                {
                    SelectDespatchStoreLocationInteraction(list, inValidPacks);
                }, AuthorizationService.DefaultSiteLocationId);
        }

        private void SelectDespatchStoreLocationInteraction(IList<ForeignKeyItemWithCode> list, List<PackViewModel> inValidPacks)
        {
            // Add the *No Store Location* option
            List<ForeignKeyItem> newList = new List<ForeignKeyItem> { new ForeignKeyItem(Guid.Empty, "No store location", true) };

            // Order the list by description
            foreach (ForeignKeyItemWithCode foreignKeyItemWithCode in list.OrderBy(x => x.Description))
            {
                // The dialog shows these converted items. The original list with codes is kept for
                // matching a scanned code in the callback.
                newList.Add(foreignKeyItemWithCode.ToForeignKeyItem());
            }

            // The Guid.Empty placeholder is preselected, and the scanned-code box starts blank.
            _selectDespatchStoreLocation.Raise(
                new Confirmation
                {
                    Title = "Select a Store Location",
                    Content = new DespatchStoreLocationSelection
                    {
                        ScannedCode = string.Empty,
                        SelectedStoreLocation = newList.First(),
                        DespatchStoreLocations = newList
                    }
                },
                confirmation =>
                    {
                        // A cancelled dialog changes no rows and does not refocus the scan box.
                        if (confirmation.Confirmed && confirmation.Content != null)
                        {
                            var selectDespatchStoreLocationResults = (DespatchStoreLocationSelection)confirmation.Content;

                            ForeignKeyItemWithCode result;
                            string errorMessage;

                            // A scanned location code takes priority over the dropdown choice.
                            if (!string.IsNullOrWhiteSpace(selectDespatchStoreLocationResults.ScannedCode))
                            {
                                result =
                                    list.FirstOrDefault(x => x.Code == selectDespatchStoreLocationResults.ScannedCode);

                                if (result != null)
                                {
                                    UpdateStoreLocationToPacks(result.ToForeignKeyItem(), inValidPacks);
                                }
                                else
                                {
                                    // An unmatched code changes no rows. Only the notification is
                                    // shown, and focus returns when it closes.
                                    errorMessage =
                                        string.Format("The scanned code of {0} does not match any store location for this site", selectDespatchStoreLocationResults.ScannedCode);
                                    RaiseNotificationRequest("Unknown Scan Code", errorMessage, () => { IsScanFocused = true; });
                                }
                            }
                            else
                            {
                                // we need to crate a new foreign key empty item as the Id get passed to the database with the pack
                                var foreignKeyItem = selectDespatchStoreLocationResults.SelectedStoreLocation.Id != Guid.Empty
                                                         ? selectDespatchStoreLocationResults.SelectedStoreLocation
                                                         : new ForeignKeyItem();

                                UpdateStoreLocationToPacks(foreignKeyItem, inValidPacks);
                            }
                        }
                    });
        }

        private void UpdateStoreLocationToPacks(ForeignKeyItem storeLocation, List<PackViewModel> inValidPacks)
        {
            // Reads SelectedPacks when the dialog closes, not when it opened. Except drops the
            // non-trackable packs using PackViewModel's Equals and GetHashCode, and ToList fixes
            // the set before the setters raise change events.
            foreach (var p in SelectedPacks.Except(inValidPacks).ToList())
            {
                p.SetStoreLocation = storeLocation;
            }
        }

        private void ConfirmNonValidPacks(List<PackViewModel> inValidPacks)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // The count covers every non-trackable pack even though the listing stops at ten. For
            // example, 14 packs give "14 item/s" with ten lines below.
            stringBuilder.AppendFormat("{0} item/s will not be included, first 10 are listed below with the following reason/s.\n\n", inValidPacks.Count());

            int count = 0;

            foreach (var invalidPack in inValidPacks)
            {
                stringBuilder.AppendFormat("{0} - {1}: ", invalidPack.UniqueCode, invalidPack.Description);

                stringBuilder.Append("The item is non-trackable.\n");

                count++;

                // Stops after the tenth pack line.
                if (count == 10)
                {
                    break;
                }
            }
            
            stringBuilder.AppendFormat("\nDo you want to continue?");

            // CustomConfirmation carries the Accept and Cancel captions. Its content is the
            // StringBuilder itself, not a string.
            _confirmInteractionRequest.Raise(
                new CustomConfirmation()
                {
                    Title = "Information About Item/s Selected",
                    Content = stringBuilder,
                    YesButtonCaption = "Accept",
                    NoButtonCaption = "Cancel"
                },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        // Accepting continues with the same list, so those packs are still
                        // excluded when the location is applied.
                        SelectStoreLocation(inValidPacks);
                    }
                    else
                    {
                        IsScanFocused = true;
                    }
                });
        }

        #endregion Command Methods

        #region Methods


        /// <summary>
        /// Validates the scanned code.
        /// </summary>
        private void DispatchGetPackRequest()
        {
            // Empty or whitespace codes send nothing and give no feedback.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                var scanRequest = new ScanRequestDTO
                {
                    ScannedCode = ScannedCode,
                    IsLookupCode = _isLookupCode
                };

                // Exclude packs already scanned so a duplicate ones aren't returned.
                scanRequest.ExistingTrackablePackIds = (PacksToReceive != null) ? PacksToReceive
                    .Where(x => x.IsTrackable)
                    .Select(x => x.PackId).ToList() : null;
                // Non-trackable pack ids with their lots are sent only when the SplitByLot setting
                // is on.
                if (PacksToReceive != null && SettingService.GetBooleanSetting(SettingEnum.SplitByLot))
                {
                    scanRequest.ExistingNTPs = PacksToReceive.Where(x => !x.IsTrackable).Select(x => new PackIdAndLotDTO
                    {
                        Id = x.PackId,
                        Lot = x.Lot
                    }).ToList();
                }
                               
                // Dispatch the request to the server to locate the barcode
                DataService.DispatchRequest<GetPackForDespatchReceiveRequest, ScannedPackResponse>(
                    new GetPackForDespatchReceiveRequest
                    {
                        ScanRequest = scanRequest
                            
                    },
                    response =>
                    {
                        // The lookup flag and last-scan markers are cleared before the result is
                        // processed, so only a row added or merged by this scan ends up marked.
                        _isLookupCode = false;
                        ClearIsLastScanSetting();
                        OnPackScanned(response.ScanPackResult);
                    });

            }
        }

        [Import] public IPackAlertService PackAlertService { get; set; }

        /// <summary>
        /// Flagged packs go to the alert service for the Despatch area, and the result is passed
        /// back through the wrapped callback. Unflagged packs go straight to the no-alert path,
        /// synchronously.
        /// </summary>
        private void GetPackAlerts(ScanPackResultDTO result, Action<ScanPackResultDTO> noAlertFoundCallback, Action<bool, string, ScanPackResultDTO> alertFoundCallback)
        {
            if (result.Pack.IsAlertOrFlagAssigned)
            {
                PackAlertService.GetPackAlerts(new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = ScannedAreaEnum.Despatch,
                    Callback = (canProceed, info) => alertFoundCallback(canProceed, info, result)
                });
            }
            else
            {
                noAlertFoundCallback(result);
            }
        }

        /// <summary>
        /// Called when a pack is scanned.
        /// </summary>
        /// <param name="result">The result.</param>
        private void OnPackScanned(ScanPackResultDTO result)
        {
            // Warning state is reset for each scan, so an acknowledgement from a previous scan
            // cannot trigger warning history for this one.
            _hasWarningAcknowledged = false;
            _warningDTO = null;

            // Any status other than these three matches no case, and nothing further runs for the
            // scan.
            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    GetPackAlerts(result, NoAlertFound, AlertFound);
                    break;
                case ScanStatusEnum.PopupWarning:
                    DisplayWarningMessage(result, NoAlertFound, AlertFound);
                    break;
                case ScanStatusEnum.Failure:
                    FailScan(result);
                    break;
            }
        }

        /// <summary>
        /// Final step for every scan outcome. It publishes the result, plays a sound, signals the
        /// view, refocuses the scan box and refreshes the confirm command.
        /// </summary>
        private void HandleScanResults(ScanPackResultDTO result)
        {
            // Update Results Page
            LastScanResult = result;

            // The sound reflects the final status, which AlertFound or WarningConfirmed may
            // already have changed to Failure.
            if (result.Status == ScanStatusEnum.Failure)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                SoundPlayerService.PlaySound("Success.wav");
            }

            EndScanProcess();

            // A successful scan may have added the first row, so the confirm command's state is
            // refreshed.
            _confirmReceiveCommand.RaiseCanExecuteChanged();
        }

        private void EndScanProcess()
        {
            // Tells the view that validation of the scanned code has finished. No content is
            // carried.
            ScannedCodeValidated.Raise(new Notification());

            IsScanFocused = true;
        }

        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            // Skips results whose scan id is null or Guid.Empty.
            if (scanId != null && scanId != Guid.Empty)
            {
                // The response is ignored. The call only attaches the reason text to the scan
                // record identified by the id.
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(
                    true,
                    new UpdateScanResultRequest()
                    {
                        EntityId = scanId.Value,
                        AdditionalInformation = additionalInformation
                    },
                    response =>
                    {
                    });
            }
        }
        #region Warnning Screen

        private void DisplayWarningMessage(ScanPackResultDTO result, Action<ScanPackResultDTO> noAlertFoundCallback, Action<bool, string, ScanPackResultDTO> alertFoundCallback)
        {
            // Warning details are fetched from the server before anything is shown, so the popup
            // appears only when the response arrives.
            Warning(result, noAlertFoundCallback, alertFoundCallback);
        }

        private void AlertFound(bool canProceed, string info, ScanPackResultDTO result)
        {
            // A pack that passes its alerts is added like any other scan.
            if (canProceed)
            {
                AddPack(result);
            }
            else
            {
                // The reason is sent to the server, then the result is marked failed locally so
                // the screen shows the alert information.
                UpdateScanResultDetails(result.Id, "Scan Failed in client: Alert failed: " + info);

                result.Status = ScanStatusEnum.Failure;
                result.Information = info;
            }

            HandleScanResults(result);
        }

        private void NoAlertFound(ScanPackResultDTO result)
        {
            // The no-alert path always adds the pack.
            AddPack(result);

            HandleScanResults(result);
        }
        #endregion

        #region Extracted methods

        private void ClearIsLastScanSetting()
        {
            // Nothing to clear when there is no list.
            if (PacksToReceive == null) { return; }

            foreach (var pack in PacksToReceive)
            {
                pack.IsLastScan = false;
            }
        }

        private void FailScan(ScanPackResultDTO result)
        {
            // Shows the failure popup when the setting allows it, then handles the result like any
            // other scan.
            OnFailedScan(result);
            HandleScanResults(result);
        }

        private void OnFailedScan(ScanPackResultDTO result)
        {
            // don't show the notifcation if the setting to show a notification is set to false
            if (SettingService.GetBooleanSetting(SettingEnum.EnableScanningFailedNotification))
            {
                SoundPlayerService.PlaySound("Failure.wav");

                // The message is the information text followed by each notification on its own
                // line. For example, "Not found" with notifications A and B yields three lines.
                var content = new StringBuilder(result.Information);
                if (result.Notifications != null && result.Notifications.Count > 0)
                {
                    foreach (var item in result.Notifications)
                    {
                        content.AppendFormat("{0}{1}", Environment.NewLine, item);
                    }
                }

                var data = new LargeNotificationData { Title = "SCAN FAILED", Content = content.ToString() };
                // The pack code is shown only when the result has a pack with a code.
                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }

                RaiseLargeNotificationView(data);
            }
        }

        /// <summary>
        /// Copies the data into a fresh instance. Closing the dialog ends the scan process and
        /// refocuses the scan box.
        /// </summary>
        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            _largeNotificationView.Raise(new Confirmation
            {
                Content = new LargeNotificationData
                {
                    Title = data.Title,
                    Content = data.Content,
                    AdditionalInfo = data.AdditionalInfo
                }
            }, confirmation => { EndScanProcess(); });
        }

        /// <summary>
        /// Holds the scan waiting on the warning popup. It keeps one pending scan at a time, and
        /// the next Warning response replaces it.
        /// </summary>
        private ScanPackResultDTO scanPack;
        private void Warning(ScanPackResultDTO result, Action<ScanPackResultDTO> noAlertFoundCallback, Action<bool, string, ScanPackResultDTO> alertFoundCallback)
        {
            // Asks the server for the warning details matching the result's warning value and
            // notifications, under the inventory enumerated type.
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest
            {
                EntityFilter =
                    new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (long)result.EnumeratedWarningValue,
                        Type = EnumeratedTypeEnum.Inventory,
                        Notifications = result.Notifications
                    }
            },
            response =>
            {
                // Stored only once the response arrives, so RaiseWarningScreen and
                // WarningConfirmed read the scan from this field.
                scanPack = result;

                RaiseWarningScreen(response.Entity, noAlertFoundCallback, alertFoundCallback);
            });
        }

        private void RaiseWarningScreen(WarningDTO dto, Action<ScanPackResultDTO> noAlertFoundCallback, Action<bool, string, ScanPackResultDTO> alertFoundCallback)
        {
            // Fills the warning with the pack's details so the popup can identify the pack.
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackGIAI = scanPack.Pack.GIAI;
            dto.PackUserCode = scanPack.Pack.UserCode;
            // The lot read from the scan takes priority over the pack's stored lot.
            dto.PackLot = scanPack.ScannedLotNumber.HasValue ? scanPack.ScannedLotNumber.ToString() : scanPack.Pack.Lot.ToString();

            SoundPlayerService.PlaySound("Failure.wav");

            _noAlertFoundCallback = noAlertFoundCallback;
            _alertFoundCallback = alertFoundCallback;

            // Subscribes before navigating so the popup's answer is caught. The warning set as the
            // PopupRegion context is the object the view receives.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        private void WarningConfirmed(WarningDTO dto)
        {
            // Unsubscribes before handling, so each subscription takes one answer.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            _warningDTO = dto;

            // A null warning means the user cancelled. The scan is recorded and handled as failed,
            // and no row is added.
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");

                _hasWarningAcknowledged = false;
                scanPack.Status = ScanStatusEnum.Failure;

                HandleScanResults(scanPack);
            }
            else
            {
                // The scan proceeds as a success through the normal alert check, and AddPack will
                // then save the warning history.
                _hasWarningAcknowledged = true;
                scanPack.Status = ScanStatusEnum.Success;
                scanPack.Information = "OK";
                GetPackAlerts(scanPack, _noAlertFoundCallback, _alertFoundCallback);
            }
        }

        private void CreateWarningHistory()
        {
            // Runs only when a warning was accepted for this scan.
            if (_warningDTO != null)
            {
                // The module is stamped at save time from the active module. The save response is
                // ignored.
                _warningDTO.Module = AuthorizationService.ActiveModule;

                DataService.DispatchRequest<SaveWarningRequest, EmptyResponse>(
                    new SaveWarningRequest
                    {
                        Entity = _warningDTO
                    },
                    response =>
                    {
                        // No op.
                    });
            }
        }

        /// <summary>
        /// The accepted warning for the current scan, kept until AddPack decides whether to save
        /// history.
        /// </summary>
        WarningDTO _warningDTO;

        #endregion

        private void AddPack(ScanPackResultDTO result)
        {
            // Every scan adds a quantity of 1. The tracking Id is the pack's Id, and the status is
            // already Despatched.
            var packTracking = new PackTrackingDTO()
                {
                    Id = result.Pack.Id,
                    Pack = result.Pack,
                    Status = TrackedEntityStatusEnum.Despatched,
                    DateTimeLoaded = GetCurrentDateAndTimeInRegion(),
                    Lotnumber = result.Pack.Lot,
                    Quantity = 1
                };

            // A lot read from the scan takes priority over the pack's own lot.
            if (result.ScannedLotNumber.HasValue)
            {
                packTracking.Lotnumber = result.ScannedLotNumber.Value;
            }

            // Clears the entry through the setter so the view updates.
            ScannedCode = string.Empty;

            var newDespatch = new DespatchReceiveDTO { ReceivePackTracking = packTracking };

            if(_hasWarningAcknowledged)
            {
                CreateWarningHistory();
            }

            // Rows are merged on pack id and lot. Scanning the same pack and lot twice yields one
            // row with quantity 2, while a different lot opens a new row.
            var existingPack = PacksToReceive.FirstOrDefault(p =>
               p.PackId == packTracking.Pack.Id && p.Lot == packTracking.Lotnumber);

            if (existingPack != null)
            {
                existingPack.Quantity++;
                // A merged row is marked as the last scan, since the earlier marks were cleared in
                // the scan response.
                existingPack.IsLastScan = true;
            }
            else
            {
                // New rows go to the top and start marked as the last scan.
                PacksToReceive.Insert(0, new PackViewModel(packTracking, true));

                if (newDespatch.ReceivePackTracking.Pack.IsTrackable)
                {
                    // Only trackable packs are recorded in _addedPackIds, and they are recorded by
                    // tracking Id, which equals the pack Id.
                    _addedPackIds.Add(newDespatch.ReceivePackTracking.Id);
                }
            }

            HandleScanResults(result);

            // The total is recomputed after every add. For example, rows of 2 and 1 plus a merge
            // into the first give 4.
            UpdateTotalQuantity();
        }
        #endregion Methods

        #region Base Class Overrides
        /// <summary>
        /// Initializes the view data for navigation.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();   
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            Operator = AuthorizationService.OperatorFullName;
            IssueTypeLabel = "Receive Item Into Despatch Area";
            IsScanFocused = true;
            // The total is reset without a change notification. The displayed value updates at the
            // next recompute.
            _totalQuantity = 0;
        }

        protected override void OnNavigateToViewForAdding()
        {
            base.OnNavigateToViewForAdding();

            Title = "Receive Items";
            ScannedCode = null;
            // The code and previous result are cleared each time the screen opens for adding.
            LastScanResult = null;
        }

        protected override void CreateDefaultModel()
        {
            // Starts with an empty model collection. ReceivePack replaces it with the rows on
            // confirm.
            Models = new Collection<DespatchReceiveDTO>();
        }

        protected override PermissionEnum SavePermission
        {
            // Saving requires the DespatchReceive permission.
            get { return PermissionEnum.DespatchReceive; }
        }

        protected override void DispatchSaveRequest(Action<IList<DespatchReceiveDTO>> onSaved)
        {
            // Sends all models in one request. Local rows and ids are cleared before the server's
            // entities are passed to the base through onSaved.
            DataService.DispatchRequest<SaveDespatchReceiveRequest, DespatchReceiveResponse>(
                new SaveDespatchReceiveRequest
                {
                    Entities = Models
                },
                response =>
                {
                    _addedPackIds.Clear();

                    PacksToReceive.Clear();
                    _confirmReceiveCommand.RaiseCanExecuteChanged();
                    UpdateTotalQuantity();

                    onSaved(response.Entities);
                });
        }

        #endregion Base Class Overrides

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // Starts the refresh timer while the view is active. The override below stops it on
            // deactivation.
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);
        }

        #region Interaction Request
        /// <summary>
        /// Raised at the end of each scan, with an empty notification.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest EditQuantityRequest
        {
            get { return _editQuantityRequest; }
        }

        public IInteractionRequest SelectDespatchStoreLocation
        {
            get { return _selectDespatchStoreLocation; }
        }

        public IInteractionRequest ConfirmInteractionRequest
        {
            get { return _confirmInteractionRequest; }
        }

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }
        #endregion Interaction Request

        #region Pack ViewModel

        /// <summary>
        /// Row wrapper around a PackTrackingDTO. Its properties read and write the DTO and its Pack
        /// directly, so changes made here are what the save sends.
        /// </summary>
        public sealed class PackViewModel : NotificationObject
        {
            readonly PackTrackingDTO _model;

            private readonly string _issueTransferPoint;

            private readonly Guid _issueTransferPointId;

            public PackViewModel(PackTrackingDTO model, bool isLastScan)
            {
                _model = model;
                // The transfer point is captured once, so later changes to DefaultTransferPoint do
                // not change IssueToTransferPoint.
                _issueTransferPoint = _model.Pack.DefaultTransferPoint;
                _issueTransferPointId = _model.Pack.DefaultTransferPointId;

                IsLastScan = isLastScan;
            }

            public PackTrackingDTO Model
            {
                get { return _model; }
            }

            public Guid Id
            {
                get { return _model.Id; }
            }

            public string PackItemType
            {
                get
                {
                    return _model.Pack.PackItemType;
                }

                set
                {
                    if (_model.Pack.PackItemType != value)
                    {
                        _model.Pack.PackItemType = value;
                        RaisePropertyChanged(() => PackItemType);
                    }
                }
            }

            public TrackedEntityStatusEnum Status
            {
                get { return _model.Status; }
                set
                {
                    if (_model.Status != value)
                    {
                        _model.Status = value;
                        RaisePropertyChanged(() => Status);
                    }
                }
            }

            public string UserCode
            {
                get
                {
                    return _model.Pack.UserCode;
                }

                set
                {
                    if (_model.Pack.UserCode != value)
                    {
                        _model.Pack.UserCode = value;
                        RaisePropertyChanged(() => UserCode);
                    }
                }
            }

            public string UniqueCode
            {
                get
                {
                    return _model.Pack.UniqueCode;
                }

                set
                {
                    if (_model.Pack.UniqueCode != value)
                    {
                        _model.Pack.UniqueCode = value;
                        RaisePropertyChanged(() => UniqueCode);
                    }
                }
            }

            public string Description { 
                get { return _model.Pack.Description; } 
                set
                {
                    if (_model.Pack.Description != value)
                    {
                        _model.Pack.Description = value;
                        RaisePropertyChanged(() => Description);
                    }
                }
            }

            public string GIAI
            {
                get { return _model.Pack.GIAI; }
                set
                {
                    if (_model.Pack.GIAI != value)
                    {
                        _model.Pack.GIAI = value;
                        RaisePropertyChanged(() => GIAI);
                    }
                }
            }

            /// <summary>
            /// Quantity lives on the tracking DTO, so merges and edits go straight into the saved
            /// data.
            /// </summary>
            public int Quantity
            {
                get { return _model.Quantity; }
                set
                {
                    if (_model.Quantity != value)
                    {
                        _model.Quantity = value;
                        RaisePropertyChanged(() => Quantity);
                    }
                }
            }

            public DateTime? DateTimeLoaded
            {
                get { return _model.DateTimeLoaded; }
                set
                {
                    if (_model.DateTimeLoaded != value)
                    {
                        _model.DateTimeLoaded = value;
                        RaisePropertyChanged(() => DateTimeLoaded);
                    }
                }
            }

            public string DefaultTransferPoint
            {
                get
                {
                    return _model.Pack.DefaultTransferPoint;
                }
                set
                {
                    if (_model.Pack.DefaultTransferPoint != value)
                    {
                        _model.Pack.DefaultTransferPoint = value;
                        RaisePropertyChanged(() => DefaultTransferPoint);
                    }
                }
            }

            public string IssueToTransferPoint
            {
                get { return _issueTransferPoint; }
            }

            public Guid IssueToTransferPointId
            {
                get { return _issueTransferPointId; }
            }

            public Guid PackId
            {
                get
                {
                    return _model.Pack.Id;
                }

                // Writes to the Pack object, which is the same object held by the tracking DTO and
                // the scan result.
                set
                {
                    if (_model.Pack.Id != value)
                    {
                        _model.Pack.Id = value;
                        RaisePropertyChanged(() => PackId);
                    }
                }
            }

            /// <summary>
            /// Maps to the tracking DTO's Lotnumber, which differs from the Pack's Lot when a lot
            /// was scanned.
            /// </summary>
            public int Lot
            {
                get
                {
                    return _model.Lotnumber;
                }

                set
                {
                    if (_model.Lotnumber != value)
                    {
                        _model.Lotnumber = value;
                        RaisePropertyChanged(() => Lot);
                    }
                }
            }

            public bool IsTrackable
            {
                get { return _model.Pack.IsTrackable; }
            }

            private bool _isLastScan;
            /// <summary>
            /// Gets or sets a value indicating whether the pack is the last scan.
            /// </summary>
            /// <value><c>true</c> if it is the last scan; otherwise, <c>false</c>.</value>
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

            /// <summary>
            /// Set only through SetStoreLocation, and null until a location is chosen.
            /// </summary>
            private ForeignKeyItem _storeLocation;

            public string StoreLocation
            {
                get
                {
                    // Returns an empty string when no location has been assigned.
                    if (_storeLocation == null) return "";
                    return _storeLocation.Description;
                }
            }

            public Guid? StoreLocationId
            {
                get
                {
                    // Guid.Empty counts as no location, so the "No store location" choice is saved
                    // as null.
                    if (_storeLocation != null && _storeLocation.Id != Guid.Empty)
                        return _storeLocation.Id;

                    return null;
                }
            }

            public ForeignKeyItem SetStoreLocation
            {
                // Write-only. Only the StoreLocation change is raised, and StoreLocationId is read
                // when saving.
                set
                {
                    if (_storeLocation != value)
                    {
                        _storeLocation = value;
                        RaisePropertyChanged(() => StoreLocation);
                    }
                }
            }

            public override bool Equals(object obj)
            {
                // Two rows are equal when their tracking Ids and lots match. Any other type is
                // unequal.
                if (obj is PackViewModel pack)
                {
                    if (_model.Id.Equals(pack._model.Id))
                    {
                        return _model.Lotnumber.Equals(pack._model.Lotnumber);
                    }
                }

                return false;
            }

            public override int GetHashCode()
            {
                // The hash comes from the DTO object itself.
                return _model.GetHashCode();
            }
        }
        #endregion Pack ViewModel
    }
}
