/*
 * Runs a Prism screen where an operator scans packs and trolleys into a manual wash list, then
 * confirms and saves them together. A scan first asks the server for a pack; an "Invalid code"
 * error retries the same code as a trolley. Successful replies then pass through pending-status,
 * warning, alert and set-check steps, several of which wait on popups that answer through event
 * aggregator subscriptions. The scan being continued across those popups is parked in scanPack,
 * and warning state sits in _hasWarningAcknowledged and _warningDTO, all shared by those
 * callbacks. Adds, removals and cancels are reported to the server as process updates, and Finish
 * copies the rows into the model and saves trolleys, then packs, before navigating back.
 * OnNavigatedToView must run before any add, removal or lookup, because it creates the added-id
 * list and a fresh model.
 */
namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.ViewModel;
    using SyvaVan.Client.Infrastructure;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Client.Infrastructure.Interactivity;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ValueConverters;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Requests.Core;
    using SyvaVan.Common.Requests.Washer;
    using SyvaVan.Common.Responses;
    using SyvaVan.Common.Responses.Core;
    using SyvaVan.Common.Responses.Inventory;
    using SyvaVan.Common.Responses.Washer;
    using SyvaVan.Common.TransferObjects.Admin;
    using SyvaVan.Common.TransferObjects.Core;
    using SyvaVan.Common.TransferObjects.Despatch;
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects.Washer;

    /// <summary>
    /// MEF exports the view model under IManualWashViewModel. KeepAlive = false tells Prism to drop
    /// the view from its region once it is navigated away from, and OnNavigatedToView rebuilds the
    /// screen state on each visit.
    /// </summary>
    [Export (typeof (IManualWashViewModel))]
    [RegionMemberLifetime (KeepAlive = false)]
    public sealed class ManualWashViewModel : EditableViewModel<ManualWashDTO>, IManualWashViewModel
    {
        /// <summary>
        /// The same text serves as the screen title and as the FromFunction value handed to the
        /// set-check view.
        /// </summary>
        private const string ManualWashString = "Manual Wash";
        private const string InspectionString = "Inspection";

        private string _operator;
        private string _scannedCode;
        /// <summary>
        /// Set when the code came from the lookup popup. It is sent with the next pack scan request
        /// and cleared in that request's reply, so it covers one request only.
        /// </summary>
        private bool _isLookupCode;
        private ManualWashItemViewModel _selectedItem;
        private ManualWashLastScanResult _lastScanResult;
        /// <summary>
        /// Cached sum of the row quantities. UpdateTotalQuantity recomputes it after any change to
        /// the rows or their quantities, and trolley rows add nothing to it.
        /// </summary>
        private int _totalQuantity;
        /// <summary>
        /// Commands built with a CanExecute check are refreshed through RaiseCanExecuteChanged
        /// wherever the selection or the list changes. Commands built without one stay enabled.
        /// </summary>
        private readonly DelegateCommand _editQuantityCommand;
        private readonly DelegateCommand _removeItemCommand;
        private readonly DelegateCommand _cancelCommand;
        private readonly DelegateCommand _manualWashCommand;
        private readonly DelegateCommand _scanCommand;
        private readonly DelegateCommand _LocatePackCommand;
        /// <summary>
        /// New rows are inserted at index 0, so the list runs newest first. Row equality follows
        /// the wrapped DTO, which affects Remove and lookups by row.
        /// </summary>
        private readonly ObservableCollection<ManualWashItemViewModel> _itemsToWash;
        /// <summary>
        /// The edit-quantity and finish requests carry data both ways through Content. The large
        /// notification only displays data and ends the scan when it is closed.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _editQuantityRequest;
        private readonly InteractionRequest<Confirmation> _confirmFinishRequest;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        private bool _isScanFocused;
        private ReturnPackResultDTO scanResult = new ReturnPackResultDTO();
        /// <summary>
        /// True only after the operator accepts the warning for the current scan. Each scan reply
        /// resets it, and it is sent only on the added-to-manual-wash update.
        /// </summary>
        private bool _hasWarningAcknowledged;
        /// <summary>
        /// The popup's answer to the current warning, or null. It is reset at the start of each
        /// scan reply and goes with every pack process update.
        /// </summary>
        private WarningDTO _warningDTO;
        /// <summary>
        /// Ids of the trackable packs and trolleys that have been reported as added. The lookup
        /// popup receives them so it can exclude them. The list is null until OnNavigatedToView
        /// creates it.
        /// </summary>
        private List<Guid> _alreadyAddedItemIds;
        /// <summary>
        /// The scan reply parked while a warning or set-check popup is open, so the event callbacks
        /// can carry on with it after the operator answers.
        /// </summary>
        private ScanPackManualWashDTO scanPack;

        /// <summary>
        /// Each command is wired to its handler and, where one is given, to a CanExecute check. The
        /// injected settings service is handed to the shared colour converter instances, so colour
        /// bindings can read settings through them.
        /// </summary>
        [ImportingConstructor]
        public ManualWashViewModel (ISettingsService settingsService)
        {
            this._editQuantityCommand = new DelegateCommand (this.EditQuantity, this.CanEditQuantity);
            this._removeItemCommand = new DelegateCommand (this.RemoveItem, this.CanRemoveItem);
            this._cancelCommand = new DelegateCommand (this.Cancel);
            this._manualWashCommand = new DelegateCommand (this.Finish, this.CanFinishItem);
            this._scanCommand = new DelegateCommand (this.ScannedItemRequest);
            this._LocatePackCommand = new DelegateCommand (this.LocateScanPacks);
            this._itemsToWash = new ObservableCollection<ManualWashItemViewModel> ();
            this._editQuantityRequest = new InteractionRequest<Confirmation> ();
            this.ScannedCodeValidated = new InteractionRequest<Notification> ();
            this._confirmFinishRequest = new InteractionRequest<Confirmation> ();
            this._largeNotificationView = new InteractionRequest<Confirmation> ();

            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        /// <summary>
        /// Holds the full name of the logged-in operator, refreshed on every navigation to the
        /// screen.
        /// </summary>
        public string Operator
        {
            get
            {
                return this._operator;
            }
            set
            {
                if (this._operator != value)
                {
                    this._operator = value;
                    this.RaisePropertyChanged (() => this.Operator);
                }
            }
        }

        /// <summary>
        /// There is no setter: UpdateTotalQuantity writes the field and raises the change
        /// notification itself.
        /// </summary>
        public int TotalQuantity
        {
            get
            {
                return this._totalQuantity;
            }
        }

        public string ScannedCode
        {
            get
            {
                return this._scannedCode;
            }
            // The authorization service may rewrite the raw scan value and can ask for the scan to
            // run immediately, as if Enter were pressed.
            set
            {
                // The raw value is compared before the modifier rewrites it. A new raw value
                // therefore always raises a change, even when the modifier turns it into the code
                // already stored.
                if (this._scannedCode != value)
                {
                    ScanValueModifierResult scanValueApplyModifier = this.AuthorizationService.ScanValueApplyModifier (value);

                    this._scannedCode = scanValueApplyModifier.Code;
                    this.RaisePropertyChanged (() => this.ScannedCode);

                    // Auto-enter starts the scan from inside the setter. When the code has been
                    // cleared to empty, ScannedItemRequest ignores the blank code and no request
                    // is sent.
                    if (scanValueApplyModifier.IsAutoEnter)
                        this.DoScan.Execute (null);
                }
            }
        }

        public ManualWashLastScanResult LastScanResult
        {
            get
            {
                return this._lastScanResult;
            }
            set
            {
                if (this._lastScanResult != value)
                {
                    this._lastScanResult = value;
                    this.RaisePropertyChanged (() => this.LastScanResult);
                }
            }
        }

        /// <summary>
        /// Edit and remove are only allowed with a row selected, which is why the setter re-queries
        /// both commands.
        /// </summary>
        public ManualWashItemViewModel SelectedItem
        {
            get
            {
                return this._selectedItem;
            }
            set
            {
                if (this._selectedItem != value)
                {
                    this._selectedItem = value;
                    this.RaisePropertyChanged (() => this.SelectedItem);

                    this._editQuantityCommand.RaiseCanExecuteChanged ();
                    this._removeItemCommand.RaiseCanExecuteChanged ();
                }
            }
        }

        public ObservableCollection<ManualWashItemViewModel> ItemsToWash
        {
            get
            {
                return this._itemsToWash;
            }
        }

        /// <summary>
        /// Opens the pack lookup popup with the statuses it may show, and excludes items already in
        /// the list. The subscription is removed in SetSelectedScannedCode after the first result.
        /// </summary>
        private void LocateScanPacks ()
        {
            // The subscription is made before NavigateToView, so a result published by the popup
            // is caught. By Prism's default the handler runs on the publisher's thread.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>> ().Subscribe (SetSelectedScannedCode);

            // The base list of statuses is always sent. The two setting-controlled blocks below
            // add to it before it is turned into an array.
            IList<TrackedEntityStatusEnum> packStatus = new List<TrackedEntityStatusEnum> ();

            packStatus.Add (TrackedEntityStatusEnum.Clean); //19
            packStatus.Add (TrackedEntityStatusEnum.CleanGMP); //20
            packStatus.Add (TrackedEntityStatusEnum.FailedCleanChecks); //22
            packStatus.Add (TrackedEntityStatusEnum.Sterilised); //21            
            packStatus.Add (TrackedEntityStatusEnum.Decontaminated); //23                       
            packStatus.Add (TrackedEntityStatusEnum.DecontaminatedGMP); //24
            packStatus.Add (TrackedEntityStatusEnum.InBoxesICT); //25
            packStatus.Add (TrackedEntityStatusEnum.InBoxesTRAYS); //26
            packStatus.Add (TrackedEntityStatusEnum.InTrays); //17
            packStatus.Add (TrackedEntityStatusEnum.InTraysTRAYS); //27
            packStatus.Add (TrackedEntityStatusEnum.RetainWithWasher); //28
            packStatus.Add (TrackedEntityStatusEnum.QuarantineWithWasher); //46
            packStatus.Add (TrackedEntityStatusEnum.Quarantine); //29
            packStatus.Add (TrackedEntityStatusEnum.Maintenance); //30
            packStatus.Add (TrackedEntityStatusEnum.InMaintenance); //31
            packStatus.Add (TrackedEntityStatusEnum.Scrapped); //32
            packStatus.Add (TrackedEntityStatusEnum.WashAreaWashed); //34
            packStatus.Add (TrackedEntityStatusEnum.WashAreaDecontaminate); //33
            packStatus.Add (TrackedEntityStatusEnum.WithDepartment); //38
            packStatus.Add (TrackedEntityStatusEnum.InTransitToDepartment); //39
            packStatus.Add (TrackedEntityStatusEnum.InTransitToWard); //40
            packStatus.Add (TrackedEntityStatusEnum.AtWardAwaitingRestock); //41
            packStatus.Add (TrackedEntityStatusEnum.RestockedOnWard); //42
            packStatus.Add (TrackedEntityStatusEnum.OnTheft); //43
            packStatus.Add (TrackedEntityStatusEnum.PackSwap); //44
            packStatus.Add (TrackedEntityStatusEnum.TransferredTo); //45
            packStatus.Add (TrackedEntityStatusEnum.AwaitingTransfer); //35
            packStatus.Add (TrackedEntityStatusEnum.InTransferTransit); //36            
            packStatus.Add (TrackedEntityStatusEnum.InspectionWashArea); //57

            packStatus.Add (TrackedEntityStatusEnum.InChute); //0
            packStatus.Add (TrackedEntityStatusEnum.InTransit); //12
            packStatus.Add (TrackedEntityStatusEnum.InTransitBulkLoad); //1
            packStatus.Add (TrackedEntityStatusEnum.DecontaminationFailure); //8            
            packStatus.Add (TrackedEntityStatusEnum.WasherDecontaminate); //2      
            packStatus.Add (TrackedEntityStatusEnum.CleanInspectionFailure); //3

            packStatus.Add (TrackedEntityStatusEnum.Sterilising); //5
            packStatus.Add (TrackedEntityStatusEnum.SterilisingFailure); //6
            packStatus.Add (TrackedEntityStatusEnum.SterilisingDelayed); //7     
            packStatus.Add (TrackedEntityStatusEnum.DecontaminatedAwaitingOxo); //112

            packStatus.Add (TrackedEntityStatusEnum.DecontaminatedInvalid); //13
            packStatus.Add (TrackedEntityStatusEnum.CSSD_CheckRequired); //58

            // Baking stages are listed only when this wash room setting is on.
            if (this.SettingService.GetBooleanSetting (SettingEnum.WashRoomManualWashIncludeBakingStages))
            {
                packStatus.Add (TrackedEntityStatusEnum.InTransitSensorUnload); //62
                packStatus.Add (TrackedEntityStatusEnum.BakingPendingLoad); //61
                packStatus.Add (TrackedEntityStatusEnum.BakingFailed); //107
                packStatus.Add (TrackedEntityStatusEnum.Baking); //63
                packStatus.Add (TrackedEntityStatusEnum.BakingActiveSensorUnload); //64
                packStatus.Add (TrackedEntityStatusEnum.CoolingPendingLoad); //65
                packStatus.Add (TrackedEntityStatusEnum.CoolingFinishedSensorUnload); //66
                packStatus.Add (TrackedEntityStatusEnum.Cooling); //67
                packStatus.Add (TrackedEntityStatusEnum.CoolingFinishedClean); //68
                packStatus.Add (TrackedEntityStatusEnum.AwaitingSterilisation); //74
                packStatus.Add (TrackedEntityStatusEnum.SterilisingFinishedClean); //75
                packStatus.Add (TrackedEntityStatusEnum.SterilisingFinishedCleanGMP); //76
                packStatus.Add (TrackedEntityStatusEnum.DecontaminatedSterilised); //78
                packStatus.Add (TrackedEntityStatusEnum.CleanGMPSterilised); //80
                packStatus.Add (TrackedEntityStatusEnum.CleanSterilised); //79                
                packStatus.Add (TrackedEntityStatusEnum.DecontaminatedOmegaFailed); //82
                packStatus.Add (TrackedEntityStatusEnum.DecontaminatedGMPOmegaFailed); //70
                packStatus.Add (TrackedEntityStatusEnum.DecontaminatedGMPPassedWaterTest); //87
                packStatus.Add (TrackedEntityStatusEnum.DecontaminatedGMPFailedWaterTest); //88
                packStatus.Add (TrackedEntityStatusEnum.DecontaminatedAwaitingDelivery); //90
                packStatus.Add (TrackedEntityStatusEnum.DecontaminatedSessionClosePending); //91
                packStatus.Add (TrackedEntityStatusEnum.DecontaminatedOmegaPassed); //81               
                packStatus.Add (TrackedEntityStatusEnum.DecontaminatedGMPOmegaPassed); //83
                packStatus.Add (TrackedEntityStatusEnum.DisinfectionBaking); //104
                packStatus.Add (TrackedEntityStatusEnum.DisinfectionBakingFinished); //108
                packStatus.Add (TrackedEntityStatusEnum.DecontaminationBakingFailed); //109
                packStatus.Add (TrackedEntityStatusEnum.DisinfectionBakingFailed); //110
                packStatus.Add (TrackedEntityStatusEnum.DecontaminatedDelayingSession); //115
                packStatus.Add (TrackedEntityStatusEnum.DecontaminatedSnFailedSensorUnload); //114
                packStatus.Add (TrackedEntityStatusEnum.DecontaminatedAwaitingOxo); //112
            }

            // Theatre stages are listed only when this setting is on.
            if (this.SettingService.GetBooleanSetting (SettingEnum.WashRoomManualWashIncludeTheatreStages))
            {
                packStatus.Add (TrackedEntityStatusEnum.TheatreTransitToTheatre); //117
                packStatus.Add (TrackedEntityStatusEnum.TheatreInTransferTransit); //119
                packStatus.Add (TrackedEntityStatusEnum.TheatreInChute); //138
                packStatus.Add (TrackedEntityStatusEnum.TheatreInTransit); //141

                packStatus.Add (TrackedEntityStatusEnum.TheatreWithTheatre); //118
                packStatus.Add (TrackedEntityStatusEnum.TheatreInTransferTransSorting); //120
                packStatus.Add (TrackedEntityStatusEnum.TheatreReturnToTheatre); //122               
                packStatus.Add (TrackedEntityStatusEnum.TheatreInTransferTransSortingICT); //125              
                packStatus.Add (TrackedEntityStatusEnum.TheatreInTransferTransSortingTRAYS); //128              
                packStatus.Add (TrackedEntityStatusEnum.Condemned); //16
                packStatus.Add (TrackedEntityStatusEnum.InTransitToWashAreaFromTheatre); //132
                packStatus.Add (TrackedEntityStatusEnum.TheatreTransitToWashAreaFromInTransfer); //139
                packStatus.Add (TrackedEntityStatusEnum.TheatreInTransitToWashArea); //131
                packStatus.Add (TrackedEntityStatusEnum.TheatreInTransitBulkLoad); //134
                packStatus.Add (TrackedEntityStatusEnum.TheatreDecontaminationFailure); //135
                packStatus.Add (TrackedEntityStatusEnum.TheatreWasherDecontaminate); //133
                packStatus.Add (TrackedEntityStatusEnum.TheatreAwaitingTransfer); //144
            }


            // AddedPackIds is taken from _alreadyAddedItemIds at this moment. It is null if
            // OnNavigatedToView has not run yet.
            ScanPackLookUpFilterDTO extraData = new ScanPackLookUpFilterDTO
            {
                IsTrackable = null,
                PackStatus = packStatus.ToArray (),
                AddedPackIds = this._alreadyAddedItemIds
            };
            // The filter travels as the navigation's extra data to the popup region. The chosen
            // pack comes back as a published ScanPackLookUpResultDTO, which the subscription above
            // handles.
            this.NavigateToView ("PopupRegion", "ScanPackLookUpView", null, extraData);
        }

        /// <summary>
        /// Many paths set this to true to hand focus back to scanning. The setter ignores unchanged
        /// values, so setting true twice in a row raises only one notification.
        /// </summary>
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
                    this.RaisePropertyChanged (() => this.IsScanFocused);
                }
            }
        }

        /// <summary>
        /// The button binding is not the only caller: the ScannedCode setter executes this command
        /// on auto-enter, and so does a lookup pick.
        /// </summary>
        public ICommand DoScan
        {
            get
            {
                return this._scanCommand;
            }
        }

        /// <summary>
        /// Built without a CanExecute check, so lookup is always available.
        /// </summary>
        public ICommand LocatePack
        {
            get
            {
                return this._LocatePackCommand;
            }
        }

        public ICommand EditQuantityCommand
        {
            get
            {
                return this._editQuantityCommand;
            }
        }

        public ICommand RemoveItemCommand
        {
            get
            {
                return this._removeItemCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return this._cancelCommand;
            }
        }

        public ICommand ManualWashCommand
        {
            get
            {
                return this._manualWashCommand;
            }
        }

        /// <summary>
        /// Only rows that wrap a non-trackable pack qualify. Trolley rows fail the ManualWashPack
        /// null check, and trackable packs are counted one per row.
        /// </summary>
        private bool CanEditQuantity ()
        {
            return this.SelectedItem != null && this.SelectedItem.ManualWashPack != null && !this.SelectedItem.ManualWashPack.IsTrackable;
        }

        /// <summary>
        /// Only non-trackable packs have an editable quantity; the dialog returns the new number in
        /// Content as an int.
        /// </summary>
        private void EditQuantity ()
        {
            // The guard repeats the CanExecute check because Execute can be called directly.
            // Calling it with no selection, or on a trolley or trackable row, throws.
            if (!this.CanEditQuantity ())
            {
                throw new InvalidOperationException ();
            }

            // The current quantity goes to the dialog as Content, and the reply is read back from
            // that same property.
            Confirmation interactionData = new Confirmation
            {
                Title = "Edit Quantity",
                Content = this.SelectedItem.Quantity
            };

            this._editQuantityRequest.Raise (interactionData, (confirmation) =>
            {
                if (confirmation.Confirmed)
                {
                    // Confirmation derives from Notification, so the cast only reaches Content.
                    // Unboxing to int needs the dialog to have stored an int, and any other boxed
                    // type throws InvalidCastException.
                    this.SelectedItem.Quantity = (int) ((Notification) confirmation).Content;

                    // Changing Quantity updates only the row, so the total has to be recomputed
                    // here.
                    this.UpdateTotalQuantity ();
                    this.IsScanFocused = true;
                }
                else
                {
                    this.IsScanFocused = true;
                }
            });
        }

        private bool CanRemoveItem ()
        {
            return this.SelectedItem != null;
        }

        /// <summary>
        /// Trackable packs and trolleys are reported as removed, because only they were reported as
        /// added; the id also leaves the added-id list so lookup offers it again.
        /// </summary>
        private void RemoveItem ()
        {
            if (!this.CanRemoveItem ())
            {
                throw new InvalidOperationException ();
            }

            // Removal happens in the callback and uses SelectedItem as it stands when the operator
            // answers.
            this.RaiseConfirmInteractionRequest ("Remove Item", $"Are you sure you wish to remove the item '{this.SelectedItem.Description}'?", (c) =>
            {
                if (c)
                {
                    if (this.SelectedItem.ManualWashPack != null && this.SelectedItem.ManualWashPack.IsTrackable)
                        ManualWashProcessUpdate (PackProcessTypeEnum.ManualWashRemovedFromManualWash, this.SelectedItem.Id, false);
                    else if (this.SelectedItem.ManualWashTrolley != null)
                        ManualWashProcessUpdate (PackProcessTypeEnum.ManualWashRemovedFromManualWash, this.SelectedItem.Id, true);

                    // List.Remove drops one occurrence. For a non-trackable pack, whose id was
                    // never added to the list, it does nothing.
                    this._alreadyAddedItemIds.Remove (this.SelectedItem.Id);
                    this.ItemsToWash.Remove (this.SelectedItem);
                    // Finish needs at least one row, so its enabled state is re-queried after a
                    // removal, just as it is after an insert.
                    this._manualWashCommand.RaiseCanExecuteChanged ();
                    this.UpdateTotalQuantity ();
                    this.IsScanFocused = true;
                }
                else
                {
                    this.IsScanFocused = true;
                }
            });
        }

        /// <summary>
        /// Always returns true, so the guard in Cancel never throws.
        /// </summary>
        private bool CanCancel ()
        {
            return true;
        }

        /// <summary>
        /// With items listed and the cancel confirmed, trackable packs are sent as one cancel
        /// update and each trolley separately. Non-trackable packs were never reported as added, so
        /// they are not sent.
        /// </summary>
        private void Cancel ()
        {
            if (!this.CanCancel ())
            {
                throw new InvalidOperationException ();
            }

            // An empty list has nothing to report and needs no confirmation, so the screen goes
            // straight back.
            if (this.ItemsToWash.Any ())
            {
                this.RaiseConfirmInteractionRequest ("Cancel", "Are you sure you wish to cancel manual wash?", (c) =>
                {
                    if (c)
                    {
                        // All trackable pack ids go in one request. When there are none, the list
                        // overload sends nothing because of its Any check.
                        ManualWashProcessUpdate (PackProcessTypeEnum.ManualWashCancel, this.ItemsToWash.Where (x => x.ManualWashPack != null && x.ManualWashPack.IsTrackable).Select (x => x.Id).ToList ());
                        // ToList takes the trolley ids before the loop starts. Each trolley then
                        // goes out as its own request through the single-id overload.
                        foreach (Guid id in this.ItemsToWash.Where (x => x.ManualWashTrolley != null).Select (x => x.Id).ToList ())
                            ManualWashProcessUpdate (PackProcessTypeEnum.ManualWashCancel, id, true);

                        // The rows are cleared before going back, so nothing from this visit stays
                        // in the list.
                        this.ItemsToWash.Clear ();
                        this.GoBack ();
                    }
                    else
                    {
                        this.IsScanFocused = true;
                    }
                });
            }
            else
            {
                this.GoBack ();
            }
        }

        /// <summary>
        /// Finish needs at least one listed row. Inserts, removals and navigation re-query it.
        /// </summary>
        private bool CanFinishItem ()
        {
            return this.ItemsToWash.Any () ? true : false;
        }

        private void Finish ()
        {
            if (!this.CanFinishItem ())
            {
                throw new InvalidOperationException ();
            }

            // Nothing happens when the operator declines: the rows stay listed and scanning is not
            // refocused.
            this.ConfirmFinish ((confirm) =>
            {
                if (confirm.Confirmed)
                {
                    // Content is the ConfirmFinishParams built in ConfirmFinish. Its Reason starts
                    // empty, and whatever it holds when the dialog closes becomes every item's
                    // status reason.
                    this.OnFinishConfirmed ((ConfirmFinishParams)((Notification)confirm).Content);
                }
            });
        }

        /// <summary>
        /// Builds the finish dialog. The two labels are display text, and Reason is the value read
        /// back after confirmation.
        /// </summary>
        private void ConfirmFinish (Action<Confirmation> callback)
        {
            Confirmation interactionData = new Confirmation
            {
                Title = "Manual Wash Confirmation",
                Content = new ConfirmFinishParams
                {
                    Reason = string.Empty,
                    Label1Text = "  Have you manually washed these items according to your \n   internal procedural guidelines?",
                    Label2Text = "Comments regarding this manual wash procedure:",
                },
            };

            this._confirmFinishRequest.Raise (interactionData, (confirmation) =>
            {
                callback (confirmation);
            });
        }

        /// <summary>
        /// Copies the single comment into every item's status reason and moves packs and trolleys
        /// into the model before saving. The list is cleared right after Save is called, before the
        /// saves reply.
        /// </summary>
        private void OnFinishConfirmed (ConfirmFinishParams param)
        {
            // Rows are moved in list order, which puts the newest scans first in the model because
            // scans insert at index 0.
            foreach (ManualWashItemViewModel item in this.ItemsToWash)
            {
                if (item.ManualWashPack != null)
                {
                    item.ManualWashPack.StatusReason = param.Reason;
                    this.Model.Packs.Add (item.ManualWashPack);
                }
                else if (item.ManualWashTrolley != null)
                {
                    item.ManualWashTrolley.StatusReason = param.Reason;
                    this.Model.Trollies.Add (item.ManualWashTrolley);
                }
            }
            // Save throws InvalidOperationException when the operator lacks the ManualWash
            // permission.
            this.Save ();
            this.ItemsToWash.Clear ();
        }

        /// <summary>
        /// A null result means the lookup was closed without a pick. A picked code is flagged as a
        /// lookup code for the next scan request, which resets the flag when it replies.
        /// </summary>
        private void SetSelectedScannedCode (ScanPackLookUpResultDTO result)
        {
            // Unsubscribing first means a later lookup result goes unhandled unless
            // LocateScanPacks subscribes again.
            this.EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe (SetSelectedScannedCode);
            if (result != null)
            {
                // The scan modifier is applied to the code here, and only the Execute call below
                // starts a scan.
                this._isLookupCode = true;
                this._scannedCode = this.AuthorizationService.ScanValueApplyModifier (result.UniqueCode).Code;
                this.RaisePropertyChanged (() => this.ScannedCode);
                this.DoScan.Execute (null);
            }
            // Focus returns to scanning even when the lookup was closed without a pick.
            this.IsScanFocused = true;
        }

        /// <summary>
        /// The total is recomputed from scratch rather than adjusted, so edits, removals and repeat
        /// scans all stay consistent. For example, rows with quantities 2 and 1 plus one trolley
        /// give 3.
        /// </summary>
        private void UpdateTotalQuantity ()
        {
            this._totalQuantity = 0;
            this._totalQuantity = this.ItemsToWash.Sum (pc => pc.Quantity);
            this.RaisePropertyChanged (() => this.TotalQuantity);
        }

        private void ScannedItemRequest ()
        {
            // Blank or whitespace-only codes are ignored, so triggering a scan on an empty box
            // sends no request.
            if (!string.IsNullOrWhiteSpace (this.ScannedCode))
            {
                this.PackScanRequest ();
            }
        }

        /// <summary>
        /// Entry point for every pack scan reply; warning state is reset first so an
        /// acknowledgement from an earlier scan is never sent with this one's process update.
        /// </summary>
        private void OnPackScanned (ScanPackManualWashDTO result)
        {
            this._hasWarningAcknowledged = false;
            this._warningDTO = null;

            // A status other than these three is not handled, so such a reply produces no result,
            // no sound and no end of scan.
            switch (result.Status)
            {
                case ScanStatusEnum.Warning:
                case ScanStatusEnum.Success:
                    this.CheckForWarning (result);
                    break;
                case ScanStatusEnum.Error:
                    {
                        //If this invalid (not trackable or item type) its might be a trolley
                        if (result.Status == ScanStatusEnum.Error && result.Information == "Invalid code")
                        {
                            this.TrolleyScanRequest ();
                        }
                        else
                        {
                            this.FailScan (result);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles the trolley retry issued after a pack scan came back as an invalid code; warning
        /// state is reset for the same reason as in OnPackScanned.
        /// </summary>
        private void OnTrolleyScanned (ScanTrolleyManualWashDTO result)
        {
            this._hasWarningAcknowledged = false;
            this._warningDTO = null;

            switch (result.Status)
            {
                // Trolley errors go straight to the failure dialog, with no retry as a pack.
                case ScanStatusEnum.Error:
                    this.HandleTrolleyScanResults (result);
                    break;
                case ScanStatusEnum.Warning:
                case ScanStatusEnum.Success:
                    // Both Warning and Success replies go through the duplicate and status checks
                    // before a trolley can be added.
                    this.CheckForDuplicateTrolleyScan (result);
                    break;
            }
        }

        private bool AlreadyAddedItem (Guid id)
        {
            // The check runs against the listed rows rather than _alreadyAddedItemIds, so it also
            // catches rows with the same id that were never reported.
            if (ItemsToWash != null && ItemsToWash.Any () && ItemsToWash.FirstOrDefault (p => p.Id == id) != null)
                return true;

            return false;
        }

        /// <summary>
        /// Trolleys are accepted only when they are not already listed and are either in chute or
        /// already pending manual wash; any other status is reported as not empty.
        /// </summary>
        private void CheckForDuplicateTrolleyScan (ScanTrolleyManualWashDTO result)
        {
            // A Success or Warning reply that carries no trolley is sent back through the pack
            // scan with the same code.
            if (result.Trolley != null)
            {
                if (AlreadyAddedItem (result.Trolley.Id))
                {
                    // This rejection is reported only through the cleared code and LastScanResult.
                    // No sound is played and EndScanProcess is not called.
                    this.ScannedCode = string.Empty;

                    result.Status = ScanStatusEnum.Error;
                    result.Information = "Already added to manual wash list";
                    this.LastScanResult = new ManualWashLastScanResult { Status = result.Status, Information = result.Information, IdentifiedCode = result.IdentifiedCode };
                    return;
                }

                if (result.Trolley.Status == TrackedEntityStatusEnum.ManualWashingPending)
                {
                    this.CheckForPendingTrolleyStatus (result);
                    return;
                }
                else if (result.Trolley.Status != TrackedEntityStatusEnum.InChute)
                {
                    this.ScannedCode = string.Empty;

                    result.Status = ScanStatusEnum.Error;
                    result.Information = "The Trolley is not empty";
                    this.LastScanResult = new ManualWashLastScanResult { Status = result.Status, Information = result.Information, IdentifiedCode = result.IdentifiedCode };
                    return;
                }
                // An in-chute trolley that came back with a Warning status is shown as a failure
                // by CheckForTrolleyWarning, because trolleys have no warning screen.
                this.CheckForTrolleyWarning (result);
            }
            else
            {
                this.PackScanRequest ();
            }
        }

        /// <summary>
        /// The popup step may end the scan once more when it is closed, after HandleScanResults has
        /// already ended it.
        /// </summary>
        private void FailScan (ScanPackManualWashDTO result)
        {
            this.OnFailedScan (result);
            this.HandleScanResults (result);
        }

        /// <summary>
        /// The large failure popup appears only when ScanShowNotification is on, and scanning ends
        /// once it is closed.
        /// </summary>
        private void OnFailedScan (ScanPackManualWashDTO result)
        {
            if (this.SettingService.GetBooleanSetting (SettingEnum.ScanShowNotification))
            {
                // This failure sound plays on top of the one HandleScanResults plays right
                // afterwards for the same Error reply.
                this.SoundPlayerService.PlaySound ("Failure.wav");

                LargeNotificationData data = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = result.Information,
                };

                // The pack's code is shown as extra information only when the reply carries a pack
                // that has a code.
                if (result.Pack != null
                    && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }

                this.RaiseLargeNotificationView (data);
            }
        }

        /// <summary>
        /// Every close of the popup ends the scan, whether it was confirmed or not.
        /// </summary>
        private void RaiseLargeNotificationView (LargeNotificationData data)
        {
            this._largeNotificationView.Raise (new Confirmation { Content = data }, (confirmation) =>
            {
                this.EndScanProcess ();
            });
        }

        /// <summary>
        /// A Warning status goes to the warning screen first; success goes through the pending
        /// check and then alerts, set check and add. HandleScanResults still runs straight away
        /// afterwards, so sound and last result reflect this first reply even while a popup is
        /// open.
        /// </summary>
        private void CheckForWarning (ScanPackManualWashDTO result)
        {
            switch (result.Status)
            {
                case ScanStatusEnum.Warning:
                    this.Warning (result);
                    break;
                case ScanStatusEnum.Success:
                    // Packs already pending manual wash need the operator's consent before they
                    // join this list.
                    if (result.Pack.PackStatus == TrackedEntityStatusEnum.ManualWashingPending)
                    {
                        this.CheckForPendingPackStatus (result);
                    }
                    else
                    {
                        this.GetPackAlerts (result);
                    }
                    break;
            }
            // On the plain success path, with no alert and no set check,
            // CheckForMandatorySetChecking has already called HandleScanResults synchronously, so
            // it runs a second time here for the same scan. A Warning reply is not Error, so this
            // plays the success sound before the warning text arrives, and RaiseWarningScreen then
            // plays the failure sound.
            this.HandleScanResults (result);
        }

        /// <summary>
        /// Declining sets the scan to Error, writes the reason to the server scan record and
        /// publishes an empty id on PackScannedEvent.
        /// </summary>
        private void CheckForPendingPackStatus (ScanPackManualWashDTO result)
        {
            string message = $"Item is currently marked as being manually washed.{Environment.NewLine}{Environment.NewLine}Do you want to add to this process?";
            this.RaiseConfirmInteractionRequest ("Item already in manual wash", message, c =>
                {
                    if (c)
                    {
                        // Information is overwritten so that the result shown later reads OK
                        // instead of the reply's own text.
                        result.Information = "OK";
                        this.GetPackAlerts (result);
                    }
                    else
                    {
                        // result.Id is the scan reply's own id and is the one the scan record note
                        // is written to; result.Pack.Id is what identifies the row.
                        this.UpdateScanResultDetails (result.Id, "Scan Failed in client: Pack not added to process");
                        result.Status = ScanStatusEnum.Error;
                        // Guid.Empty is published for the declined scan. Nothing in this class
                        // subscribes to PackScannedEvent.
                        this.EventAggregator.GetEvent<PackScannedEvent>().Publish(Guid.Empty);
                        this.HandleScanResults (result);
                    }
                });
        }

        /// <summary>
        /// Despite its name, no warning screen is shown here. Success adds the trolley, and any
        /// other status, Warning included, is handled as a failure.
        /// </summary>
        private void CheckForTrolleyWarning (ScanTrolleyManualWashDTO result)
        {
            if (result.Status == ScanStatusEnum.Success)
            {
                this.AddTrolley (result);
            }
            else
            {
                this.HandleTrolleyScanResults (result);
            }
        }

        /// <summary>
        /// Trolley version of CheckForPendingPackStatus; consenting goes on to the warning check.
        /// </summary>
        private void CheckForPendingTrolleyStatus (ScanTrolleyManualWashDTO result)
        {
            string message = $"Trolley is currently marked as being manually washed.{Environment.NewLine}{Environment.NewLine}Do you want to add to this process?";
            this.RaiseConfirmInteractionRequest ("Trolley already in manual wash", message, c =>
            {
                if (c)
                {
                    result.Information = "OK";
                    this.CheckForTrolleyWarning (result);
                }
                else
                {
                    this.UpdateScanResultDetails (result.Id, "Scan Failed in client: Trolley not added to process");
                    result.Status = ScanStatusEnum.Error;
                    this.EventAggregator.GetEvent<PackScannedEvent> ().Publish (Guid.Empty);
                    this.HandleTrolleyScanResults (result);
                }
            });
        }

        /// <summary>
        /// The code is cleared before the row check. A listed trolley is only highlighted and its
        /// result updated; it is not reported as added again.
        /// </summary>
        private void AddTrolley (ScanTrolleyManualWashDTO result)
        {
            this.ScannedCode = string.Empty;
            var existingItem = this.ItemsToWash.FirstOrDefault (p => p.Id == result.Trolley.Id);

            // This is a second check after AlreadyAddedItem. It can match when a pending-trolley
            // confirmation was answered after the same trolley had been listed.
            if (existingItem != null)
            {
                existingItem.IsLastScan = true;
                this.LastScanResult = new ManualWashLastScanResult { Status = result.Status, Information = result.Information, IdentifiedCode = result.IdentifiedCode };
            }
            else
            {
                this.OnSuccessfulTrolleyScan (result);
            }
        }

        /// <summary>
        /// Sets the last result and its sound by status, then returns focus to scanning.
        /// </summary>
        private void HandleScanResults (ScanPackManualWashDTO result)
        {
            // A new result object is assigned every time, so the LastScanResult setter always sees
            // a different reference and notifies the view.
            this.LastScanResult = new ManualWashLastScanResult { Status = result.Status, IdentifiedCode = result.IdentifiedCode, Information = result.Information };

            if (result.Status == ScanStatusEnum.Error)
            {
                this.SoundPlayerService.PlaySound ("Failure.wav");
            }
            else
            {
                this.SoundPlayerService.PlaySound ("Success.wav");
            }

            this.EndScanProcess ();
        }

        /// <summary>
        /// Trolley failures always play the failure sound and show a dialog with the details and
        /// scanned code; the scan ends when the dialog closes.
        /// </summary>
        private void HandleTrolleyScanResults (ScanTrolleyManualWashDTO result)
        {
            this.LastScanResult = new ManualWashLastScanResult { Status = result.Status, IdentifiedCode = result.IdentifiedCode, Information = result.Information };

            this.SoundPlayerService.PlaySound ("Failure.wav");

            string message = "The scanning of the Trolley failed.";
            if (result.Information != null) message += "\nDetails: " + result.Information;
            // The scanned code is still available here, because none of the trolley failure paths
            // clears ScannedCode before calling this.
            if (!string.IsNullOrWhiteSpace (this.ScannedCode)) message += "\nScanned: " + this.ScannedCode;

            // The scan ends only when the dialog closes, so focus stays with the dialog until
            // then.
            this.RaiseNotificationRequest ("Failed", message, () =>
                {
                    this.EndScanProcess ();
                });
        }

        /// <summary>
        /// Does nothing without a scan id or when it is Guid.Empty; the call ignores the reply.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId.HasValue && scanId != Guid.Empty)
            {
                var request = new UpdateScanResultRequest()
                                {
                                    EntityId = scanId.Value,
                                    AdditionalInformation = additionalInformation
                                };
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(true, request, (response) => {});
            }
        }

        /// <summary>
        /// Sends the ids of trackable packs already listed with the scan. Last-scan highlights are
        /// cleared only once the reply arrives.
        /// </summary>
        private void PackScanRequest ()
        {
            // A lookup pick tells the server that the code came from the lookup popup rather than
            // from a scanner.
            ScanRequestDTO scanRequest = new ScanRequestDTO
            {
                ScannedCode = this.ScannedCode,
                IsLookupCode = this._isLookupCode,
            };

            if (this.ItemsToWash != null)
            {
                // The server receives the trackable packs already listed. Non-trackable packs are
                // left out because scanning one again raises its row's quantity in AddPack.
                scanRequest.ExistingTrackablePackIds = this.ItemsToWash.Where(x => x.ManualWashPack != null && x.ManualWashPack.IsTrackable).Select (x => x.Id).ToList ();
            }

            this.DataService.DispatchRequest<GetPackForManualWashRequest, ManualWashScannedPackResponse> (new GetPackForManualWashRequest
            {
                ScanRequest = scanRequest

            }, packResponse =>
            {
                // The lookup flag is cleared whatever the reply's status, so it applies to this
                // one request only.
                this._isLookupCode = false;
                this.ClearIsLastScanSetting();
                this.OnPackScanned (packResponse.ScanPackResult);
            });
        }

        private void TrolleyScanRequest ()
        {
            // Only the code is sent for a trolley scan: no lookup flag and no listed ids go with
            // it.
            this.DataService.DispatchRequest<GetTrolleyForManualWashRequest, ManualWashScannedTrolleyResponse>(new GetTrolleyForManualWashRequest()
                {
                    ScannedCode = this.ScannedCode
                }, trolleyResponse =>
                {
                    this.OnTrolleyScanned(trolleyResponse.ScanTrolleyResult);
                });
        }

        /// <summary>
        /// Fetches the warning text for the value in the scan reply, then keeps the scan in
        /// scanPack so the warning callback can continue it.
        /// </summary>
        private void Warning (ScanPackManualWashDTO result)
        {
            // The warning value from the scan reply is cast to long for the enumerated-values
            // filter, and the reply's notifications go along with it.
            this.DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse> (new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long) result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.Warning,
                    Notifications = result.Notifications,
                },
            }, response =>
            {
                // scanPack has to be set before RaiseWarningScreen runs, because that method reads
                // the pack details from it.
                this.scanPack = result;
                this.RaiseWarningScreen (response.Entity);
            });
        }

        /// <summary>
        /// Copies pack details into the warning before showing it; the lot comes from the scanned
        /// lot number when there is one, otherwise from the pack.
        /// </summary>
        private void RaiseWarningScreen (WarningDTO dto)
        {
            dto.PackId = this.scanPack.Pack.Id;
            dto.PackCode = this.scanPack.Pack.UniqueCode;
            dto.PackDescription = this.scanPack.Pack.Description;
            dto.PackGIAI = this.scanPack.Pack.GIAI;
            dto.PackUserCode = this.scanPack.Pack.UserCode;
            dto.PackLot = this.scanPack.ScannedLotNumber.HasValue ? this.scanPack.ScannedLotNumber.ToString () : this.scanPack.Pack.LotNumber.ToString ();

            this.SoundPlayerService.PlaySound ("Failure.wav");

            // Subscribes before navigating so the popup's answer is received; WarningConfirmed
            // unsubscribes again so each warning is handled once.
            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>> ().Subscribe (this.WarningConfirmed);
            // The dto becomes the popup region's Context before navigation, so WarningView can
            // read it once it opens.
            this.RegionManager.Regions["PopupRegion"].Context = dto;
            this.RegionManager.RequestNavigate ("PopupRegion".ToString (), "WarningView".ToString ());
        }

        /// <summary>
        /// A null dto means the operator cancelled the warning; any other value counts as
        /// acknowledged, and the flag and dto are later sent with the added-to-manual-wash update.
        /// </summary>
        private void WarningConfirmed (WarningDTO dto)
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>> ().Unsubscribe (this.WarningConfirmed);
            this._warningDTO = dto;

            if (dto == null)
            {
                // The original reply is no longer at hand, so the note, the Error status and the
                // failure handling all use the parked scanPack.
                this.UpdateScanResultDetails (this.scanPack.Id, "Scan Failed in client: Warning cancelled");
                this._hasWarningAcknowledged = false;
                this.scanPack.Status = ScanStatusEnum.Error;
                this.EventAggregator.GetEvent<PackScannedEvent> ().Publish (Guid.Empty);
                this.HandleScanResults (this.scanPack);
            }
            else
            {
                // The acknowledged flag and the stored dto stay set through the alert and
                // set-check steps. They are sent only if the pack reaches OnSuccessfulScan as
                // trackable.
                this._hasWarningAcknowledged = true;
                this.scanPack.Status = ScanStatusEnum.Success;
                this.scanPack.Information = "OK";
                this.GetPackAlerts (this.scanPack);
            }
        }

        /// <summary>
        /// MEF sets this import after the importing constructor has run, so the service is not
        /// available inside the constructor.
        /// </summary>
        [Import]
        public IPackAlertService PackAlertService { get; set; }

        /// <summary>
        /// Packs with an alert or flag go through the pack alert service for the cleaning area;
        /// only when it lets the scan proceed does the pack reach the set check step.
        /// </summary>
        private void GetPackAlerts (ScanPackManualWashDTO result)
        {
            // The failure sound plays before the alert service is called, to signal that the pack
            // has an alert or flag.
            if (result.Pack.IsAlertOrFlagAssigned)
            {
                this.SoundPlayerService.PlaySound ("Failure.wav");

                this.PackAlertService.GetPackAlerts (new PackAlertRequirement
                {
                    PackDetailId = result.Pack.PackDetailId,
                    ScannedArea = ScannedAreaEnum.Cleaning,
                    Callback = (canProceed, info) =>
                    {
                        if (canProceed)
                        {
                            this.CheckForMandatorySetChecking (result);
                        }
                        else
                        {
                            // The alert service's info becomes the information shown to the
                            // operator and is also appended to the scan record note.
                            result.Status = ScanStatusEnum.Error;
                            result.Information = info;

                            this.UpdateScanResultDetails (result.Id, "Scan Failed in client: Alert failed: " + info);
                            this.HandleScanResults (result);
                        }
                    }
                });
            }
            else
            {
                this.CheckForMandatorySetChecking (result);
            }
        }

        /// <summary>
        /// Outstanding set checks block the scan only when the ManualWashMandatorySetCheckFailure
        /// setting is on; otherwise the pack is added straight away.
        /// </summary>
        private void CheckForMandatorySetChecking (ScanPackManualWashDTO result)
        {
            if (result.Pack.IsSetCheckOutstanding && this.SettingService.GetBooleanSetting (SettingEnum.ManualWashMandatorySetCheckFailure))
                this.SetCheckPack (result);
            else
            {
                this.AddPack (result);
                this.HandleScanResults (result);
            }
        }

        /// <summary>
        /// Offers a set check in the popup; the subscription to PackFullDTO is made before the pack
        /// is fetched so the completed check is not missed.
        /// </summary>
        private void SetCheckPack (ScanPackManualWashDTO result)
        {
            this.SoundPlayerService.PlaySound ("Failure.wav");

            string message = (result.Pack.UniqueCode + ": " + result.Pack.Description)
                             + Environment.NewLine + Environment.NewLine + "This Item needs to be set checked before it can be Manually Washed" + Environment.NewLine + Environment.NewLine + "Do you wish to do this now?";

            this.RaiseConfirmInteractionRequest ("Item Set Checking", message, c =>
            {
                if (c)
                {
                    this.EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>> ().Subscribe (this.SetCheckCompleted);

                    // When the fetch fails, no view is opened and the subscription stays active.
                    this.DataService.DispatchRequest<GetPackForSetCheckingRequest, PackResponse> (new GetPackForSetCheckingRequest { EntityId = result.Pack.Id }, response =>
                    {
                        if (response.IsSuccess)
                        {
                            // scanPack is set only when the fetch succeeds, and SetCheckCompleted
                            // continues the scan from it.
                            this.scanPack = result;

                            UriQuery parms = new UriQuery();
                            // FromFunction tells the set-check view that it was opened from manual
                            // wash, using the screen title text.
                            parms.Add("FromFunction", ManualWashString);
                            this.NavigateToView("PopupRegion", "WashAreaSetCheckingView", parms, response.Entity);
                        }
                    });
                }
                else
                {
                    result.Status = ScanStatusEnum.Error;
                    result.Information = "Mandatory Set Check outstanding";

                    this.UpdateScanResultDetails (result.Id, "Scan Failed in client: Set check declined: " + result.Information);
                    this.HandleScanResults (result);
                }
            });
        }

        /// <summary>
        /// A null result means the set check was not completed, so the pack is not added and the
        /// scan is marked as an error.
        /// </summary>
        private void SetCheckCompleted (PackFullDTO result)
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<PackFullDTO>> ().Unsubscribe (this.SetCheckCompleted);

            if (result != null)
            {
                // The completed pack is only checked for null; what gets added is the scanPack
                // parked when the set-check view opened.
                this.AddPack (this.scanPack);
                this.HandleScanResults (this.scanPack);
            }
            else
            {
                // A closed set check without a result is treated like a decline, with the same
                // message as declining in SetCheckPack.
                this.scanPack.Status = ScanStatusEnum.Error;
                this.scanPack.Information = "Mandatory Set Check outstanding";

                this.UpdateScanResultDetails (this.scanPack.Id, "Scan Failed in client: Set check not completed: " + this.scanPack.Information);
                this.HandleScanResults (this.scanPack);
            }
        }

        /// <summary>
        /// Scanning a trackable pack that is already listed is an error; scanning a non-trackable
        /// one again adds one to its quantity.
        /// </summary>
        private void AddPack (ScanPackManualWashDTO result)
        {
            // The code is cleared before the duplicate check, so even a rejected duplicate empties
            // the scan box.
            this.ScannedCode = string.Empty;
            var existingItem = this.ItemsToWash.FirstOrDefault (p => p.Id == result.Pack.Id);

            if (existingItem != null)
            {
                if (result.Pack.IsTrackable)
                {
                    result.Status = ScanStatusEnum.Error;
                    result.Information = "Already added to manual wash list";

                    this.UpdateScanResultDetails (result.Id, "Scan Failed in client: " + result.Information);
                }
                else
                {
                    // For example, a non-trackable pack listed with quantity 2 goes to 3, and the
                    // total rises by one.
                    existingItem.Quantity++;
                    existingItem.IsLastScan = true;
                }
                // The last result is set for both branches. A listed trackable pack therefore
                // shows an Error here, while the row itself is left unchanged.
                this.LastScanResult = new ManualWashLastScanResult { Status = result.Status, Information = result.Information, IdentifiedCode = result.IdentifiedCode };
                this.UpdateTotalQuantity ();
            }
            else
            {
                this.OnSuccessfulScan (result);
            }
        }

        /// <summary>
        /// New rows start with quantity 1 and go to the top of the list. Only trackable packs are
        /// recorded in the added-id list and reported to the server as added to manual wash.
        /// </summary>
        private void OnSuccessfulScan (ScanPackManualWashDTO result)
        {
            // Quantity is forced to 1 on the DTO itself, because that DTO backs the row and is
            // later saved as the model entity.
            result.Pack.Quantity = 1;
            // The new row is highlighted as the last scan. Older highlights were already cleared
            // when the scan reply arrived.
            this.ItemsToWash.Insert (0, new ManualWashItemViewModel (result.Pack, true));
            this.LastScanResult = new ManualWashLastScanResult { Status = result.Status, Information = result.Information, IdentifiedCode = result.IdentifiedCode };
            this._manualWashCommand.RaiseCanExecuteChanged ();
            this.UpdateTotalQuantity ();

            if (result.Pack.IsTrackable)
            {
                this.UpdateAlreadyAddedItemList (result.Pack.Id);
                // The acknowledgement flag and warning dto still hold this scan's values here,
                // because they are reset only at the start of the next reply.
                this.ManualWashProcessUpdate (PackProcessTypeEnum.ManualWashAddedToManualWash, result.Pack.Id, false);
            }
            this.IsScanFocused = true;
        }

        /// <summary>
        /// Trolleys are always recorded in the added-id list and reported to the server as added.
        /// </summary>
        private void OnSuccessfulTrolleyScan(ScanTrolleyManualWashDTO result)
        {
            // Trolley rows have no quantity, so the total is not recomputed. The code was already
            // cleared in AddTrolley.
            this.ItemsToWash.Insert(0, new ManualWashItemViewModel(result.Trolley, true));
            this.LastScanResult = new ManualWashLastScanResult { Status = result.Status, Information = result.Information, IdentifiedCode = result.IdentifiedCode };
            this._manualWashCommand.RaiseCanExecuteChanged();
            this.UpdateAlreadyAddedItemList (result.Trolley.Id);
            this.ManualWashProcessUpdate(PackProcessTypeEnum.ManualWashAddedToManualWash, result.Trolley.Id, true);
            this.IsScanFocused = true;
        }

        /// <summary>
        /// An empty Notification on ScannedCodeValidated marks the end of a scan for anything the
        /// view binds to it, and focus then returns to scanning.
        /// </summary>
        private void EndScanProcess ()
        {
            this.ScannedCodeValidated.Raise (new Notification ());
            this.IsScanFocused = true;
        }

        /// <summary>
        /// Requires OnNavigatedToView to have created the list first.
        /// </summary>
        private void UpdateAlreadyAddedItemList (Guid id)
        {
            this._alreadyAddedItemIds.Add (id);
        }

        /// <summary>
        /// Runs on every pack scan reply, so only rows touched by the latest scan stay highlighted.
        /// Trolley replies do not clear the highlights.
        /// </summary>
        private void ClearIsLastScanSetting ()
        {
            if (this.ItemsToWash != null)
                foreach (var item in this.ItemsToWash)
                {
                    item.IsLastScan = false;
                }
        }

        /// <summary>
        /// Wraps a single id in a list and sends it through the trolley or pack process update.
        /// </summary>
        private void ManualWashProcessUpdate (PackProcessTypeEnum process, Guid id, bool isTrolley)
        {
            // The one-id list lets single adds, removals and per-trolley cancels share the list
            // overloads.
            List<Guid> list = new List<Guid>();
            list.Add (id);
            if (isTrolley)
                this.ManualWashProcessUpdateTrollies (process, list);
            else
                this.ManualWashProcessUpdate (process, list);
        }

        /// <summary>
        /// Sends nothing for an empty list. The warning acknowledgement flag is set only on
        /// additions, and the current warning dto goes with every pack update.
        /// </summary>
        private void ManualWashProcessUpdate (PackProcessTypeEnum process, List<Guid> packIds)
        {
            if (packIds.Any ())
            {
                ManualWashProcessDTO entity = new ManualWashProcessDTO
                {
                    Packs = new List<ProcessPackManualWashDTO> (),
                    ProcessType = process,
                };

                foreach (Guid id in packIds)
                {
                    ProcessPackManualWashDTO packItem = new ProcessPackManualWashDTO { Id = id };

                    // The flag belongs to the latest scan, so it is only meaningful for the pack
                    // being added right now.
                    if (process == PackProcessTypeEnum.ManualWashAddedToManualWash)
                    {
                        packItem.HasAcknowledgedWarning = this._hasWarningAcknowledged;
                    }

                    entity.Packs.Add (packItem);
                }

                // No reply callback is given, so the outcome of the update is not handled here.
                this.DataService.DispatchRequest<SaveManualWashProcessRequest, ManualWashProcessResponse> (new SaveManualWashProcessRequest
                {
                    Entity = entity,
                    Warning = this._warningDTO,
                });
            }
        }

        /// <summary>
        /// Trolley version of the process update; there is no warning data for trolleys.
        /// </summary>
        private void ManualWashProcessUpdateTrollies(PackProcessTypeEnum process, List<Guid> trollyIds)
        {
            // Like the pack version, this sends nothing for an empty list. Each trolley goes out
            // with only its id.
            if (trollyIds.Any())
            {
                ManualWashProcessTrolleyDTO entity = new ManualWashProcessTrolleyDTO
                {
                    Trollies = new List<ProcessTrolleyManualWashDTO>(),
                    ProcessType = process,
                };

                foreach (Guid id in trollyIds)
                {
                    ProcessTrolleyManualWashDTO trolleyItem = new ProcessTrolleyManualWashDTO { Id = id };
                    entity.Trollies.Add(trolleyItem);
                }
                this.DataService.DispatchRequest<SaveManualWashProcessTrolleyRequest, ManualWashProcessResponse>(new SaveManualWashProcessTrolleyRequest
                {
                    Entity = entity,
                });
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override void InitViewData ()
        {
            base.InitViewData ();
        }

        /// <summary>
        /// The view is not kept alive, so every visit starts with a new model, an empty added-id
        /// list and zero total.
        /// </summary>
        public override void OnNavigatedToView (NavigationContext navigationContext, System.Action callback)
        {
            // The base handling runs first, and the state below then resets the screen for this
            // visit.
            base.OnNavigatedToView (navigationContext, callback);

            this.Operator = this.AuthorizationService.OperatorFullName;
            // The added-id updates, removals and the lookup filter all depend on this list
            // existing.
            this._alreadyAddedItemIds = new List<Guid> ();
            // Only the field is reset; no TotalQuantity change is raised here.
            this._totalQuantity = 0;
            this.Title = ManualWashString;
            this.IsScanFocused = true;

            this._manualWashCommand.RaiseCanExecuteChanged ();
            this.CreateDefaultModel ();
            // Setting null goes through the ScannedCode setter, including its scan modifier.
            this.ScannedCode = null;
            this.LastScanResult = null;
        }

        protected override void CreateDefaultModel ()
        {
            this.Model = new ManualWashDTO ();
        }

        /// <summary>
        /// Saving depends only on the operator holding the ManualWash permission.
        /// </summary>
        public override bool CanSave ()
        {
            return this.AuthorizationService.HasPermission (PermissionEnum.ManualWash);
        }

        public override void Save ()
        {
            // Save is public, so this permission check applies to every caller, not just the
            // finish flow.
            if (!this.CanSave ())
            {
                throw new InvalidOperationException ();
            }

            this.SaveManualWash ();
        }

        /// <summary>
        /// Trolleys are saved first and packs only in that reply's callback, so the screen goes
        /// back only after both replies arrive. Each reply replaces the matching list in the model.
        /// </summary>
        private void SaveManualWash ()
        {
            // The model lists are sent as OnFinishConfirmed filled them; the trolley save goes
            // first.
            this.DataService.DispatchRequest<SaveManualWashTrolleyRequest, SaveManualWashTrolleyResponse> (new SaveManualWashTrolleyRequest
            {
                Entities = this.Model.Trollies,

            }, trolleyResponse =>
            {
                this.Model.Trollies = trolleyResponse.Entities;
                this.DataService.DispatchRequest<SaveManualWashPackRequest, SaveManualWashPackResponse> (new SaveManualWashPackRequest
                {
                    Entities = this.Model.Packs,

                }, response =>
                {
                    this.Model.Packs = response.Entities;

                    this.GoBack ();
                });
            });
        }

        /// <summary>
        /// Pauses the refresh timer while this screen is active and resumes it when the screen is
        /// left.
        /// </summary>
        protected override void OnViewActivated ()
        {
            base.OnViewActivated ();

            // The refresh timer is paused through the event aggregator rather than called
            // directly.
            this.EventAggregator.GetEvent<RefreshTimerControlEvent> ().Publish (RefreshTimerControlEnum.PauseTimer);
        }

        protected override void OnViewDeactivated ()
        {
            base.OnViewDeactivated ();

            // Resumes the timer paused in OnViewActivated, so leaving the screen restores
            // refreshing.
            this.EventAggregator.GetEvent<RefreshTimerControlEvent> ().Publish (RefreshTimerControlEnum.ResumeTimer);
        }

        public IInteractionRequest EditQuantityRequest
        {
            get
            {
                return this._editQuantityRequest;
            }
        }

        public IInteractionRequest ConfirmFinishRequest
        {
            get
            {
                return this._confirmFinishRequest;
            }
        }

        /// <summary>
        /// Created in the constructor. The private setter keeps the same request for the view's
        /// bindings.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }
        public IInteractionRequest LargeNotificationView { get { return this._largeNotificationView; } }

        /// <summary>
        /// Row in the wash list wrapping exactly one pack or one trolley; the constructor used
        /// decides which, and every getter branches on whether the pack is null, so a row built
        /// with both null throws on UniqueCode, Description and Id.
        /// </summary>
        public sealed class ManualWashItemViewModel : NotificationObject
        {
            private readonly ManualWashPackDTO _manualWashPack;
            private readonly ManualWashTrolleyDTO _manualWashTrolley;
            private DateTime _dateTimeScanned;
            private bool _isLastScan;

            /// <summary>
            /// The pack constructor leaves the trolley null, and that null is how every getter
            /// tells the two kinds of row apart.
            /// </summary>
            public ManualWashItemViewModel (ManualWashPackDTO returnPack, bool isLastScan)
            {
                this._manualWashPack = returnPack;
                this._dateTimeScanned = DateTime.Now;
                IsLastScan = isLastScan;
            }

            public ManualWashItemViewModel (ManualWashTrolleyDTO returnTrolley, bool isLastScan)
            {
                this._manualWashTrolley = returnTrolley;
                this._dateTimeScanned = DateTime.Now;
                IsLastScan = isLastScan;
            }

            public ManualWashPackDTO ManualWashPack
            {
                get { return this._manualWashPack; }
            }

            public ManualWashTrolleyDTO ManualWashTrolley
            {
                get { return this._manualWashTrolley; }
            }

            public string PackItemType
            {
                // Rows without a pack show the fixed type text TROLLEY.
                get { return this._manualWashPack == null ? "TROLLEY" : this._manualWashPack.PackItemType; }
                set
                {
                    // On a trolley row the setter does nothing.
                    if (this._manualWashPack != null && this._manualWashPack.PackItemType != value)
                    {
                        this._manualWashPack.PackItemType = value;
                        this.RaisePropertyChanged (() => this.PackItemType);
                    }
                }
            }

            public string UserCode
            {
                // Trolley rows have no user code and return null.
                get { return this._manualWashPack == null ? null : this._manualWashPack.UserCode; }
                set
                {
                    if (this._manualWashPack != null && this._manualWashPack.UserCode != value)
                    {
                        this._manualWashPack.UserCode = value;
                        this.RaisePropertyChanged (() => this.UserCode);
                    }
                }
            }

            public string UniqueCode
            {
                get { return this._manualWashPack != null ? this._manualWashPack.UniqueCode : this._manualWashTrolley.UniqueCode; }
                set
                {
                    // The change check reads from the same side the getter uses and then writes to
                    // that side.
                    if ((this._manualWashPack != null ? this._manualWashPack.UniqueCode : this._manualWashTrolley.UniqueCode) != value)
                    {
                        if (this._manualWashPack != null)
                            this._manualWashPack.UniqueCode = value;
                        else
                            this._manualWashTrolley.UniqueCode = value;
                        this.RaisePropertyChanged (() => this.UniqueCode);
                    }
                }
            }

            public string Description
            {
                get { return this._manualWashPack != null ? this._manualWashPack.Description : this._manualWashTrolley.Description; }
                set
                {
                    if ((this._manualWashPack != null ? this._manualWashPack.Description : this._manualWashTrolley.Description) != value)
                    {
                        if (this._manualWashPack != null)
                            this._manualWashPack.Description = value;
                        else
                            this._manualWashTrolley.Description = value;
                        this.RaisePropertyChanged (() => this.Description);
                    }
                }
            }            

            public string GIAI
            {
                get { return this._manualWashPack == null ? null : this._manualWashPack.GIAI; }
                set
                {
                    if (this._manualWashPack != null && this._manualWashPack.GIAI != value)
                    {
                        this._manualWashPack.GIAI = value;
                        this.RaisePropertyChanged (() => this.GIAI);
                    }
                }
            }

            public int Quantity
            {
                // Trolleys always count as zero, so TotalQuantity sums pack quantities only; a
                // list holding two trolleys and a pack of quantity 3 shows 3.
                get { return this._manualWashTrolley == null ? this._manualWashPack.Quantity : 0; }
                set
                {
                    // Setting a quantity on a trolley row is silently ignored because there is no
                    // pack to hold it.
                    if (this._manualWashPack != null && this._manualWashPack.Quantity != value)
                    {
                        this._manualWashPack.Quantity = value;
                        this.RaisePropertyChanged (() => this.Quantity);
                    }
                }
            }

            public PackPriorityEnum CurrentPriority
            {
                // Trolley rows report Normal priority and ignore writes.
                get { return this._manualWashPack != null ? this._manualWashPack.CurrentPriority : PackPriorityEnum.Normal; }
                set
                {
                    if (this._manualWashPack != null && this._manualWashPack.CurrentPriority != value)
                    {
                        this._manualWashPack.CurrentPriority = value;
                        this.RaisePropertyChanged (() => this.CurrentPriority);
                    }
                }
            }            

            /// <summary>
            /// Holds the time the row was created on this client, not a time reported by the
            /// server.
            /// </summary>
            public DateTime? DateTimeLoaded
            {
                // The non-nullable field converts implicitly, so this value is never null.
                get { return this._dateTimeScanned; }
            }

            public Guid Id
            {
                get { return this._manualWashPack == null ? this._manualWashTrolley.Id : this._manualWashPack.Id; }
                set
                {
                    if ((this._manualWashPack != null ? this._manualWashPack.Id : this._manualWashTrolley.Id) != value)
                    {
                        if (this._manualWashPack != null)
                            this._manualWashPack.Id = value;
                        else
                            this._manualWashTrolley.Id = value;
                        this.RaisePropertyChanged (() => this.Id);
                    }
                }
            }

            public bool IsLastScan
            {
                get { return this._isLastScan; }
                set
                {
                    if (this._isLastScan != value)
                    {
                        this._isLastScan = value;
                        RaisePropertyChanged (() => this.IsLastScan);
                    }
                }
            }

            /// <summary>
            /// Equality follows the wrapped pack or trolley, not the row instance, so
            /// ObservableCollection.Remove drops the first row whose DTO compares equal to the
            /// selected one.
            /// </summary>
            public override bool Equals(object obj)
            {
                ManualWashItemViewModel mw = obj as ManualWashItemViewModel;
                if (mw != null)
                {
                    // A pack row compared with a trolley row returns false, since the pack DTO's
                    // Equals is given the other row's null pack.
                    return this._manualWashPack == null ? this._manualWashTrolley.Equals(mw._manualWashTrolley) : this._manualWashPack.Equals(mw._manualWashPack);
                }
                return false;
            }

            public override int GetHashCode()
            {
                // Must stay consistent with Equals: the hash comes from whichever DTO the row
                // wraps.
                return this._manualWashPack == null ? this._manualWashTrolley.GetHashCode() : this._manualWashPack.GetHashCode();
            }
        }

        /// <summary>
        /// Holds a snapshot of the latest scan's outcome for display. The class does not override
        /// Equals, so every new instance counts as a change in LastScanResult.
        /// </summary>
        public sealed class ManualWashLastScanResult
        {
            public ManualWashLastScanResult ()
            {
            }

            public ScanStatusEnum Status { get; set; }

            public string IdentifiedCode { get; set; }

            public string Information { get; set; }
        }
    }
}
