/*
 * Drives a theatre bedside-clean screen where an operator scans packs into a list and then saves
 * them as one bedside-clean record. Each scanned code goes to the server together with the packs
 * already listed. The response status routes it to a failure path, to a warning popup that must be
 * confirmed before the pack is added, or straight to AddPack. AddPack gives each trackable pack
 * its own row and merges non-trackable packs with the same id and lot into a count.
 * HandleScanResults then plays a sound, refocuses the scan box and re-queries the confirm command.
 * Finish copies every row into a new model, saves it and empties the list.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.ViewModel;
using SyvaVan.Client.Infrastructure.Services;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Theatre;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Theatre;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Theatre;
using SyvaVan.Client.Infrastructure.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Requests.Core;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    [Export(typeof(ITheatreBedsideCleanViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class TheatreBedsideCleanViewModel : AddEditViewModel<TheatreBedsideCleanDTO>, ITheatreBedsideCleanViewModel
    {
        #region Declarations

        /// <summary>
        /// Operator name shown on screen; set from AuthorizationService on each navigation to the
        /// view.
        /// </summary>
        string _operator;
        /// <summary>
        /// Most recent routed scan result, including failures and warnings the operator cancelled;
        /// set only by HandleScanResults.
        /// </summary>
        ScanPackTheatreBedsideCleanDTO _lastScanResult;
        string _scannedCode;
        /// <summary>
        /// Sum of row quantities, recomputed by UpdateTotalQuantity; TotalQuantity has no setter,
        /// so change notification is raised there by hand.
        /// </summary>
        int _totalQuantity;
        BedsideCleanViewModel _selectedItem;
        DelegateCommand _removeItemCommand;
        DelegateCommand _cancelCommand;
        DelegateCommand _scanCommand;
        DelegateCommand _LocatePackCommand;
        DelegateCommand _confirmCommand;
        ObservableCollection<BedsideCleanViewModel> _itemsForBedsideClean;
        bool _isScanFocused;
        /// <summary>
        /// True only from a look-up selection until the response to the scan request it triggers,
        /// where it is reset to false.
        /// </summary>
        bool _isLookupCode;
        ReturnPackResultDTO scanResult = new ReturnPackResultDTO();
        /// <summary>
        /// Ids of added trackable packs; the list is created in OnNavigatedToView, so RemoveItem,
        /// AddPack and Finish need navigation to have run first.
        /// </summary>
        List<Guid> _alreadyAddedItemIds;
        /// <summary>
        /// This flag and _warningDTO are reset by OnPackScanned for every response and set by
        /// WarningConfirmed, so AddPack saves warning history only for a warning the operator
        /// accepted on this scan.
        /// </summary>
        bool _hasWarningAcknowledged;
        WarningDTO _warningDTO;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Popup request for failed scans; its callback ends the scan process when the popup
        /// closes.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        /// <summary>
        /// Warning-status result held while the warning popup is open, so WarningConfirmed can add
        /// or fail that same pack later; each warning response overwrites it.
        /// </summary>
        private ScanPackTheatreBedsideCleanDTO scanPack;
        #endregion



        /// <summary>
        /// The remove and confirm commands have CanExecute predicates that depend on SelectedItem
        /// and on the list, so every change to either is followed by RaiseCanExecuteChanged. The
        /// settings service is also handed to the shared static colour converter instances.
        /// </summary>
        [ImportingConstructor]
        public TheatreBedsideCleanViewModel(ISettingsService settingsService)
        {
            // Setup commands
            this._removeItemCommand = new DelegateCommand(RemoveItem, CanRemoveItem);
            this._cancelCommand = new DelegateCommand(Cancel);
            this._confirmCommand = new DelegateCommand(Finish, CanFinish);
            this._scanCommand = new DelegateCommand(ScanPackRequest);
            this._LocatePackCommand = new DelegateCommand(LocateScanPacks);

            this._settingsService = settingsService;
            this._itemsForBedsideClean = new ObservableCollection<BedsideCleanViewModel>();
            this.ScannedCodeValidated = new InteractionRequest<Notification>();
            this._largeNotificationView = new InteractionRequest<Confirmation>();
            
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        #region Commands


        public ICommand DoScan
        {
            get { return this._scanCommand; }
        }

        public ICommand LocatePack
        {
            get { return this._LocatePackCommand; }
        }



        public ICommand RemoveItemCommand
        {
            get { return this._removeItemCommand; }
        }

        public ICommand CancelCommand
        {
            get { return this._cancelCommand; }
        }

        public ICommand ConfirmCommand
        {
            get { return this._confirmCommand; }
        }
        #endregion

        #region Properties

        public string Operator
        {
            get { return _operator; }

            set
            {
                if (this._operator != value)
                {
                    this._operator = value;
                    RaisePropertyChanged(() => this.Operator);
                }
            }
        }

        public int TotalQuantity
        {
            get { return this._totalQuantity; }
        }

        public string ScannedCode
        {
            get { return _scannedCode; }

            set
            {
                if (this._scannedCode != value)
                {
                    // The modifier may rewrite the raw value; the rewritten code is stored, and
                    // when IsAutoEnter is set the scan request is sent at once, with no separate
                    // enter.
                    var result = AuthorizationService.ScanValueApplyModifier(value);
                    this._scannedCode = result.Code;
                    RaisePropertyChanged(() => this.ScannedCode);

                    if (result.IsAutoEnter)
                        DoScan.Execute(null);
                }
            }
        }

        public ScanPackTheatreBedsideCleanDTO LastScanResult
        {
            get { return this._lastScanResult; }
            set
            {
                if (this._lastScanResult != value)
                {
                    this._lastScanResult = value;
                    RaisePropertyChanged(() => this.LastScanResult);
                }
            }
        }

        public BedsideCleanViewModel SelectedItem
        {
            get { return this._selectedItem; }

            set
            {
                if (this._selectedItem != value)
                {
                    this._selectedItem = value;
                    RaisePropertyChanged(() => this.SelectedItem);
                    // Remove is enabled only with a selection, so the command is re-queried
                    // whenever the selection changes.
                    this._removeItemCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableCollection<BedsideCleanViewModel> ItemsForBedsideClean
        {
            get { return this._itemsForBedsideClean; }
        }

        public bool IsScanFocused
        {
            get
            {
                return this._isScanFocused;
            }

            set
            {
                if (this._isScanFocused != value)
                {
                    this._isScanFocused = value;
                    RaisePropertyChanged(() => this.IsScanFocused);
                }
            }
        }

        #endregion



        private bool CanRemoveItem()
        {
            return SelectedItem != null;
        }

        /// <summary>
        /// Asks for confirmation first; on yes the selected row is dropped with its whole quantity
        /// (a merged row counting 3 removes all 3), and the confirm command and total are
        /// refreshed.
        /// </summary>
        private void RemoveItem()
        {
            if (!CanRemoveItem())
                throw new System.InvalidOperationException();

            RaiseConfirmInteractionRequest(
                "Remove Item",
                string.Format("Are you sure you wish to remove the item '{0}'?", this.SelectedItem.Description),
                c =>
                {
                    if (c)
                    {
                        // List.Remove drops the first matching id and does nothing when the id is
                        // absent, as for non-trackable rows, whose ids are never added.
                        _alreadyAddedItemIds.Remove(SelectedItem.Id);

                        // ObservableCollection.Remove matches through
                        // BedsideCleanViewModel.Equals, that is by pack id and lot.
                        this.ItemsForBedsideClean.Remove(this.SelectedItem);
                        this._confirmCommand.RaiseCanExecuteChanged();
                        UpdateTotalQuantity();
                        IsScanFocused = true;
                    }
                    else
                    {
                        IsScanFocused = true;
                    }
                });
        }

        private bool CanCancel()
        {
            return true;
        }

        private void Cancel()
        {
            if (!CanCancel())
                throw new System.InvalidOperationException();

            // With rows listed, the operator must confirm before they are discarded and the view
            // navigates back; an empty list navigates back at once.
            if (this.ItemsForBedsideClean.Count > 0)
            {
                this.RaiseConfirmInteractionRequest(
                    "Cancel",
                    "Are you sure you wish to cancel inspection?",
                    c =>
                    {
                        if (c)
                        {
                            this.ItemsForBedsideClean.Clear();
                            this.GoBack();
                        }
                        else
                        {
                            this.IsScanFocused = true;
                        }
                    });
            }
            else
            {
                GoBack();
            }
        }

        /// <summary>
        /// The confirm command is enabled only while at least one row is listed.
        /// </summary>
        private bool CanFinish()
        {
            if (_itemsForBedsideClean.Any())
                return true;
            else
                return false;
        }

        private void Finish()
        {
            if (!CanFinish())
                throw new System.InvalidOperationException();

            // A new model is built on each Finish, so packs from an earlier save are not sent
            // again.
            this.CreateDefaultModel();

            foreach (var item in _itemsForBedsideClean)
            {
                // DateTimeLoaded is the client time the row was created, and Quantity is the
                // merged count for non-trackable rows.
                var pack = new TheatreBedsideCleanPackDTO
                {
                    Id = item.Pack.Id,
                    DateTimeLoaded = item.DateTimeLoaded,
                    LotNumber = item.Lot,
                    Quantity = item.Quantity
                };
                Model.BedsideCleanPacks.Add(pack);
            }
            this.Save();
            // The rows and ids are cleared once Save returns, then the confirm command is
            // re-queried so it disables on the empty list.
            _alreadyAddedItemIds.Clear();
            _itemsForBedsideClean.Clear();
            this.UpdateTotalQuantity();
            this._confirmCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Opens the pack look-up; the pack chosen there is scanned as if its code had been typed.
        /// </summary>
        private void LocateScanPacks()
        {
            // SetSelectedScannedCode unsubscribes on the first result it receives, so each opening
            // of the look-up delivers one code.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, new ScanPackLookUpFilterDTO());
        }

        /// <summary>
        /// A null result only returns focus to the scan box; otherwise the chosen pack's code is
        /// scanned as a look-up code.
        /// </summary>
        void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);
            if (result != null)
            {
                // The flag is set before the code is stored, and the modifier is applied without
                // its auto-enter, so only the request raised just below is sent, with IsLookupCode =
                // true.
                this._isLookupCode = true;
                this._scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => this.ScannedCode);
                DoScan.Execute(null);
            }
            IsScanFocused = true;
        }

        /// <summary>
        /// For example, one trackable row (quantity 1) and one non-trackable row scanned three
        /// times (quantity 3) give a total of 4.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            _totalQuantity = 0;
            _totalQuantity = this.ItemsForBedsideClean.Sum(pc => pc.Quantity);
            this.RaisePropertyChanged(() => TotalQuantity);
        }

        private void ScanPackRequest()
        {
            // A blank or whitespace code sends no request, so clearing the scan box never triggers
            // a scan.
            if (!string.IsNullOrWhiteSpace(this.ScannedCode))
            {
                var scan = new ScanRequestDTO()
                {
                    ScannedCode = this.ScannedCode,
                    IsLookupCode = this._isLookupCode,
                };
                if (ItemsForBedsideClean != null)
                {
                    // Ids of listed trackable packs are always sent; non-trackable id and lot
                    // pairs are added only when the ByPassTwoPersonCheck setting is on, otherwise
                    // ExistingNTPs stays unset.
                    scan.ExistingTrackablePackIds = ItemsForBedsideClean.Where(x => x.Pack.IsTrackable).Select(x => x.Pack.Id).ToList();
                    if (SettingService.GetBooleanSetting(SettingEnum.ByPassTwoPersonCheck))
                        scan.ExistingNTPs = ItemsForBedsideClean.Where(x => !x.Pack.IsTrackable).Select(x => new PackIdAndLotDTO
                        {
                            Id = x.Pack.Id,
                            Lot = x.Lot
                        }).ToList();
                }
              
                DataService.DispatchRequest<GetPackForTheatreBedsideCleanRequest, TheatreBedsideCleanScannedPackResponse>(
                    new GetPackForTheatreBedsideCleanRequest
                    {
                        ScanRequest = scan,
                    },
                        response =>
                        {
                            // The look-up flag and every row's last-scan highlight are reset
                            // before the result is routed.
                            this._isLookupCode = false;
                            ClearIsLastScanSetting();
                            OnPackScanned(response.ScanPackResult);
                        });

            }
        }

        /// <summary>
        /// Resets the warning state so an earlier warning's acknowledgement cannot carry over, then
        /// routes by status; a status other than the three listed gets no sound, focus change or
        /// list change.
        /// </summary>
        private void OnPackScanned(ScanPackTheatreBedsideCleanDTO result)
        {
            ClearIsLastScanSetting();
            this._hasWarningAcknowledged = false;
            this._warningDTO = null;
            switch (result.Status)
            {
                case ScanStatusEnum.Failure:
                    FailScan(result);
                    break;
                case ScanStatusEnum.Warning:
                    Warning(result);
                    break;
                case ScanStatusEnum.Success:
                    AddPack(result);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Common end of every routed outcome: records the result, plays the failure sound only for
        /// Failure status (an accepted warning plays the success sound) and ends the scan.
        /// </summary>
        private void HandleScanResults(ScanPackTheatreBedsideCleanDTO result)
        {
            LastScanResult = result;

            if (result.Status == ScanStatusEnum.Failure)
                this.SoundPlayerService.PlaySound("Failure.wav");
            else
                this.SoundPlayerService.PlaySound("Success.wav");

            EndScanProcess();
            this._confirmCommand.RaiseCanExecuteChanged();

            return;
        }

        private void EndScanProcess()
        {
            // Raising the notification lets the view react to a completed scan before focus
            // returns to the scan box.
            this.ScannedCodeValidated.Raise(new Notification());
            this.IsScanFocused = true;
        }

        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            // A missing or empty scan id means there is no scan record to update, so nothing is
            // sent.
            if (!scanId.HasValue || scanId == Guid.Empty)
                return;

            DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(
                true,
                new UpdateScanResultRequest
                {
                    EntityId = scanId.Value,
                    AdditionalInformation = additionalInformation
                },
                response =>
                {
                });
        }

        /// <summary>
        /// New rows are created with IsLastScan true, so after each response only a newly inserted
        /// row stays highlighted. A non-trackable scan merged into an existing row leaves no row
        /// highlighted.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if (ItemsForBedsideClean is null)
                return;

            foreach (var offloadPack in ItemsForBedsideClean)
            {
                offloadPack.IsLastScan = false;
            }
        }

        private void FailScan(ScanPackTheatreBedsideCleanDTO result)
        {
            // The optional failure popup is raised first, then the common result handling records
            // the failure.
            OnFailedScan(result);

            this.HandleScanResults(result);

            return;
        }

        private void OnFailedScan(ScanPackTheatreBedsideCleanDTO result)
        {
            // The popup appears only when the SpawnScanFailWindows setting is on; the pack's
            // unique code is added as extra info when the response carries one.
            if (SettingService.GetBooleanSetting(SettingEnum.SpawnScanFailWindows))
            {
                // play the fail sound.
                this.SoundPlayerService.PlaySound("Failure.wav");

                var notification = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = result.Information,
                };

                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    notification.AdditionalInfo = result.Pack.UniqueCode;
                }
                this.RaiseLargeNotificationView(notification);
            }

        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            // The callback runs when the popup closes, returning the scan box to the operator.
            this._largeNotificationView.Raise(new Confirmation { Content = data },
                confirmation =>
                {
                    EndScanProcess();
                });
        }

        private void Warning(ScanPackTheatreBedsideCleanDTO result)
        {
            // Warning text is fetched by the enumerated warning value; the scan result is stored
            // in scanPack only when that response arrives, just before the popup is raised.
            this.DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (long)result.EnumeratedWarningValue,
                        Type = EnumeratedTypeEnum.Warning,
                        Notifications = result.Notifications
                    }
                },
                response =>
                {
                    this.scanPack = result;
                    this.RaiseWarningScreen(response.Entity);
                });
        }

        /// <summary>
        /// Copies the pack's details onto the warning, passes it to the popup region as context and
        /// subscribes WarningConfirmed before navigating, so the warning view's reply is caught.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto)
        {
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackGIAI = scanPack.Pack.GIAI;
            dto.PackUserCode = scanPack.Pack.UserCode;
            // A scanned lot takes precedence over the pack's stored lot; for example,
            // ScannedLotNumber 42 shows "42" whatever LotNumber holds.
            dto.PackLot = scanPack.ScannedLotNumber.HasValue ? scanPack.ScannedLotNumber.ToString() : scanPack.Pack.LotNumber.ToString();

            this.SoundPlayerService.PlaySound("Failure.wav");

            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);

            this.RegionManager.Regions["PopupRegion"].Context = dto;
            this.RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// A non-null DTO means the operator accepted the warning: the held pack is added and the
        /// warning saved. Null means it was cancelled: the server scan log is updated and the scan
        /// is handled as failed.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            // The confirmed warning DTO is kept before AddPack, so CreateWarningHistory can save it
            // on this path.
            _warningDTO = dto;
            if (dto != null)
            {
                _hasWarningAcknowledged = true;
                AddPack(this.scanPack);
            }
            else
            {
                // scan failed from the client end.  need to update the scan log to reflect that.
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");
                _hasWarningAcknowledged = false;
                // Setting Failure makes HandleScanResults play the failure sound and record the
                // scan as failed.
                this.scanPack.Status = ScanStatusEnum.Failure;
                HandleScanResults(this.scanPack);
            }
        }

        /// <summary>
        /// Stamps the active module on the acknowledged warning and saves it; called only from
        /// AddPack for warning-status scans.
        /// </summary>
        private void CreateWarningHistory()
        {
            if (_warningDTO != null)
            {
                _warningDTO.Module = AuthorizationService.ActiveModule;
                this.DataService.DispatchRequest<SaveWarningRequest, EmptyResponse>(
                    new SaveWarningRequest
                    {
                        Entity = _warningDTO
                    },
                    response =>
                    {
                    });
            }
        }

        private void AddPack(ScanPackTheatreBedsideCleanDTO result)
        {
            // Clearing goes through the property setter and so through the modifier as well; if
            // that flags auto-enter, the blank code sends no request.
            ScannedCode = string.Empty;

            // scan was successful via a warning.  need to save the warning attached to the pack scan.
            if (result.Status == ScanStatusEnum.Warning && _hasWarningAcknowledged)
            {
                CreateWarningHistory();
            }

            // Each scan counts as one unit, so the DTO's quantity is overwritten to 1. A scanned
            // lot replaces the stored lot, so merging and saving use the lot actually scanned.
            result.Pack.Quantity = 1;
            if (result.ScannedLotNumber.HasValue)
            {
                result.Pack.LotNumber = result.ScannedLotNumber.Value;
            }

            //Pack was trackable
            if (result.Pack.IsTrackable)
            {
                _alreadyAddedItemIds.Add(result.Pack.Id);
                ItemsForBedsideClean.Insert(0, new BedsideCleanViewModel(result.Pack, true));
            }
            else
            {
                //Finds an existing item if already added with the same id and lot number.
                var existingScannedItem = this._itemsForBedsideClean.FirstOrDefault(p => p.Id == result.Pack.Id && p.Lot == result.Pack.LotNumber);

                if (existingScannedItem != null)
                {
                    existingScannedItem.Quantity++;
                }

                else
                {
                    this.ItemsForBedsideClean.Insert(0, new BedsideCleanViewModel(result.Pack, true));
                }
            }

            this.HandleScanResults(result);
            // The total is recomputed after the result handling, once the list reflects this scan.
            this.UpdateTotalQuantity();
        }

        #region Overrides of ViewModel
        protected override void InitViewData()
        {
            base.InitViewData();
        }

        /// <summary>
        /// Resets per-visit state: operator, added-id list, total, title, scan box and last result.
        /// The id list is created here and nowhere else.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            this.Operator = AuthorizationService.OperatorFullName;
            _alreadyAddedItemIds = new List<Guid>();
            this._totalQuantity = 0;
            this.Title = "Bedside Clean";
            IsScanFocused = true;
            ScannedCode = null;
            LastScanResult = null;
        }

        protected override void CreateDefaultModel()
        {
            // Fresh model with an empty pack list, which Finish then fills.
            Model = new TheatreBedsideCleanDTO();
            Model.BedsideCleanPacks = new List<TheatreBedsideCleanPackDTO>();
        }

        public override bool CanSave()
        {
            // Saving depends only on the operator holding the TheatreBedsideCleanAllowed
            // permission.
            return AuthorizationService.HasPermission(PermissionEnum.TheatreBedsideCleanAllowed);
        }

        protected override void DispatchSaveRequest(Action<TheatreBedsideCleanDTO> onSaved)
        {
            DataService.DispatchRequest<SaveTheatreBedsideCleanRequest, TheatreBedsideCleanResponse>(

                new SaveTheatreBedsideCleanRequest()
                {
                    BedsideClean = Model,
                },
                response =>
                {
                    // onSaved runs only for a successful response, so a failed save never reports
                    // the model as saved.
                    if (response.IsSuccess)
                    {
                        onSaved(Model);
                    }
                });
        }

        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            // While the view is active the refresh timer runs and the session timeout applies;
            // OnViewDeactivated reverses both.
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Start);
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.SessionTimeout);
        }

        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            EventAggregator.GetEvent<RefreshTimerControlEvent>().Publish(RefreshTimerControlEnum.Stop);
            EventAggregator.GetEvent<SessionUserControlEvent>().Publish(SessionUserControlEnum.NoTimeout);
        }
        #endregion


        /// <summary>
        /// Raised at the end of each scan through EndScanProcess.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest LargeNotificationView => this._largeNotificationView;

        #region BedsideCleanViewModel helper class

        /// <summary>
        /// One list row wrapping a pack DTO. Quantity writes through to that DTO, which is the
        /// object from the scan response, and DateTimeLoaded is the row's creation time.
        /// </summary>
        public sealed class BedsideCleanViewModel : NotificationObject
        {
            private readonly PackTrackingTheatreBedsideCleanDTO _pack;
            private DateTime _dateTimeScanned;
            bool _isLastScan;

            public BedsideCleanViewModel(PackTrackingTheatreBedsideCleanDTO pack, bool isLastScan)
            {
                _pack = pack;
                _dateTimeScanned = DateTime.Now;
                IsLastScan = isLastScan;
            }

            public PackTrackingTheatreBedsideCleanDTO Pack
            {
                get { return this._pack; }
            }

            public string PackItemType
            {
                get { return _pack.PackItemType; }
            }

            public string UserCode
            {
                get { return _pack.UserCode; }
            }

            public string UniqueCode
            {
                get { return _pack.UniqueCode; }
            }

            public string Description
            {
                get { return _pack.Description; }
            }

            public string GIAI
            {
                get { return _pack.GIAI; }
            }

            public int Quantity
            {
                get
                {
                    // Finish saves this value; for merged non-trackable rows it counts the scans
                    // of that id and lot.
                    return _pack.Quantity;
                }
                set
                {
                    if (_pack.Quantity != value)
                    {
                        _pack.Quantity = value;
                        RaisePropertyChanged(() => this.Quantity);
                    }
                }
            }

            public DateTime? DateTimeLoaded
            {
                get { return _dateTimeScanned; }
            }

            public int Lot
            {
                get
                {
                    return _pack.LotNumber;
                }
            }

            public Guid Id
            {
                get { return _pack.Id; }
            }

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
            /// Rows are equal when pack id and lot both match; ObservableCollection.Remove relies
            /// on this. GetHashCode uses the id alone, which stays consistent because equal rows
            /// always share an id.
            /// </summary>
            public override bool Equals(object obj)
            {
                var offloadedItem = obj as BedsideCleanViewModel;
                return offloadedItem != null && (this.Id.Equals(offloadedItem.Id) && this._pack.LotNumber.Equals(offloadedItem._pack.LotNumber));
            }

            public override int GetHashCode()
            {
                return _pack.Id.GetHashCode();
            }
        }

        #endregion
    }

}
