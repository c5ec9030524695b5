/*
 * Collects scanned packs onto a despatch transport trolley and tracks which stop they are issued
 * to. A code arrives either through the ScannedCode setter or a lookup event, and
 * DispatchGetPackRequest sends it to the server with the packs already listed. OnPackScanned then
 * routes the reply by status. Success runs duplicate and alert checks, while a warning first waits
 * for the user to confirm a popup. Accepted packs pass through SetTransferPoint, which may ask the
 * user to choose a stop, and then through AddPack into PacksToIssue. HandleScanResults finishes
 * each scan with a sound and a refocus; the selected stop, the pending scanPack and the warning
 * fields are shared state along the way.
 */
using FluentValidation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Despatch;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Despatch;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Requests.Logistics;
using SyvaVan.Common.Responses.Transport;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    [Export(typeof(IDespatchTransportPackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed partial class DespatchTransportPackViewModel :AddEditViewModel<DespatchTransportTrolleyDTO>
        , IDespatchTransportPackViewModel
    {

        #region Private Fields

        private DelegateCommand _locatePackCommand;
        private DelegateCommand _scanCommand;
        /// <summary>
        /// Holds the Id of each pack loaded from the model on navigation and of each trackable pack
        /// inserted by a scan. In this class it is only appended to and reset.
        /// </summary>
        private List<Guid> _addedPackIds;
        /// <summary>
        /// Replaced by the response of GetStopsForRoute. Until that arrives it is the empty list
        /// created there, so SetTransferPoint finds no pack's default stop on the route and prompts
        /// the user.
        /// </summary>
        private List<ForeignKeyItem> _stopsOnRoute;
        private string _scannedCode;
        /// <summary>
        /// Once this has a value, later requests are sent as InternalSpecific with this stop as
        /// TPId, and AddPack issues every new pack to it ahead of the pack's own default stop.
        /// </summary>
        private Guid? _selectedTransferPointId;
        private string _selectedTransferPointName;
        private ObservableCollection<DespatchIssueViewModel.PackViewModel> _packsToIssue;
        private ScanPackDespatchIssueDTO _lastScanResult;
        private int _totalQuantity;
        private bool _isScanFocused;
        /// <summary>
        /// Set only by SetSelectedScannedCode and cleared when the server reply arrives, so only
        /// the request that follows a lookup carries IsLookupCode.
        /// </summary>
        private bool _isLookupCode;
        /// <summary>
        /// Kept by RaiseWarningScreen so that WarningConfirmed, which runs later from an event, can
        /// resume the alert check with the same continuations.
        /// </summary>
        private Action<ScanPackDespatchIssueDTO> _noAlertFoundCallback;
        private Action<bool, string, ScanPackDespatchIssueDTO> _alertFoundCallback;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        private readonly InteractionRequest<Confirmation> _selectTransferPoint;
        /// <summary>
        /// The warning the user confirmed, or null if they cancelled or no warning was shown; it is
        /// reset on every server reply and saved by CreateWarningHistory.
        /// </summary>
        private WarningDTO _warningDTO;
        /// <summary>
        /// The scan result waiting on the warning popup; WarningConfirmed reads and updates it once
        /// the user answers.
        /// </summary>
        private ScanPackDespatchIssueDTO scanPack;
        /// <summary>
        /// True only after the user confirms a warning for the current scan; AddPack then records
        /// the warning history.
        /// </summary>
        private bool _hasWarningAcknowledged;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public DespatchTransportPackViewModel(ISettingsService settingsService)
        {
            this._locatePackCommand = new DelegateCommand(LocateScanPacks);
            this._scanCommand = new DelegateCommand(DispatchGetPackRequest);
           
            this._addedPackIds = new List<Guid>();
            this._packsToIssue = new ObservableCollection<DespatchIssueViewModel.PackViewModel>();

            this.ScannedCodeValidated = new InteractionRequest<Notification>();
            this._largeNotificationView = new InteractionRequest<Confirmation>();
            this._selectTransferPoint = new InteractionRequest<Confirmation>();

            // Set up the screen background colour converter.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }
        #endregion

        #region Command Implementation

        /// <summary>
        /// Gets the LocatePack command.
        /// </summary>
        public ICommand LocatePack
        {
            get { return this._locatePackCommand; }
        }

        /// <summary>
        /// Gets the DoScan command.
        /// </summary>
        public ICommand DoScan
        {
            get { return this._scanCommand; }
        }

        /// <summary>
        /// Handles a single lookup result: it unsubscribes itself first, so each subscription
        /// receives one result only. A null result just returns focus to the scan box.
        /// </summary>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>()
                    .Unsubscribe(SetSelectedScannedCode);

            if(result != null)
            {
                // Marks the next request as a lookup code. The flag is cleared when the response
                // arrives. The modifier is applied without its auto-enter, so only the DoScan below
                // dispatches.
                _isLookupCode = true;
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => this.ScannedCode);
                DoScan.Execute(null);
            }

            // Focus is restored even when the lookup returned nothing, so the user can keep
            // scanning.
            IsScanFocused = true;
        }

        /// <summary>
        /// Does nothing for a blank code. The despatch type is External unless a stop has already
        /// been chosen; then it is InternalSpecific and that stop's id goes out as TPId, otherwise
        /// TPId is null.
        /// </summary>
        private void DispatchGetPackRequest()
        {
            

            if (string.IsNullOrWhiteSpace(ScannedCode) == false)
            {
                //Default to external
                DespatchTypeEnum despatchType = DespatchTypeEnum.External;

                //Internal
                if (_selectedTransferPointId.HasValue)
                {
                    despatchType = DespatchTypeEnum.InternalSpecific;
                }             

                
                ScanRequestDTO scanRequest = new ScanRequestDTO()
                {
                    ScannedCode = ScannedCode,
                    IsLookupCode = _isLookupCode
                };

                if(this.PacksToIssue != null)
                {
                    // Sends the PackId of every trackable row already listed, so the server can
                    // judge this scan against them.
                    scanRequest.ExistingTrackablePackIds = (from x in this.PacksToIssue
                                                            where x.Model.IsTrackable
                                                            select x.PackId).ToList();

                    // Non-trackable rows are sent as an id and lot pair only when quantity issue
                    // is enabled. For example, two rows of one pack with lots 3 and 5 give two
                    // entries.
                    if (SettingService.GetBooleanSetting(SettingEnum.CSSD_EnableNTPQuantityIssue))
                    {
                        scanRequest.ExistingNTPs = (from x in this.PacksToIssue
                                                    where !x.Model.IsTrackable
                                                    select new PackIdAndLotDTO()
                                                    {
                                                        Id = x.PackId,
                                                        Lot = x.Lot
                                                    }).ToList();
                    }
                }

                DataService.DispatchRequest<GetPackForDespatchTransportRequest, DespatchTransportScannedPackResponse>(new GetPackForDespatchTransportRequest()
                {
                    ScanRequest = scanRequest,
                    DespatchType = despatchType,
                    TPId = despatchType == DespatchTypeEnum.InternalSpecific ? (Guid?)_selectedTransferPointId : null, 
                },
                response =>
                {
                    // The reply clears the lookup flag, and clears every row's last-scan mark
                    // before this result can set a new one.
                    _isLookupCode = false;
                    ClearIsLastScanSetting();
                    OnPackScanned(response.ScanPackResult);
                });
                
            }

        }

        /// <summary>
        /// Removes the last-scan highlight from every row; a null collection is left alone.
        /// </summary>
        private void ClearIsLastScanSetting()
        {
            if(this.PacksToIssue == null)
            {
                return;
            }

            foreach(var pack in PacksToIssue)
            {
                pack.IsLastScan = false;
            }
        }


        /// <summary>
        /// Chooses the stop and then adds the pack. With no stop chosen yet, a pack whose default
        /// stop is off the route opens a stop picker; otherwise a successful result adopts the
        /// pack's default stop. For example, a first scan bound for an on-route stop fixes that
        /// stop, and later scans become InternalSpecific. With a stop already chosen, an off-route
        /// pack needs a yes or no confirmation. Cancelling either dialog adds nothing and does not
        /// end the scan.
        /// </summary>
        private void SetTransferPoint(ScanPackDespatchIssueDTO result)
        {
            if (string.IsNullOrEmpty(_selectedTransferPointName) && !_selectedTransferPointId.HasValue)
            {
                if (result != null && result.Pack != null)
                {
                    if (!_stopsOnRoute.Select(x => x.Id).Contains(result.Pack.DefaultTransferPointId))
                    {
                        _selectTransferPoint.Raise(
                            new Confirmation()
                            {
                                Title = "Select Stop",
                                Content = new SelectTransferPointChildModel()
                                {
                                    TransferPoints = _stopsOnRoute,
                                    ShowTransferPointList = true,
                                    Message = string.Format("The set {0} {1} is going to {2}, this is not on your route, where would you like to take it?", result.Pack.UniqueCode, result.Pack.Description, result.Pack.DefaultTransferPointName),
                                    ShowClearFilter = false
                                }
                            },
                            confirmation =>
                            {
                                // Content is cast to ForeignKeyItem below, so the dialog must hand
                                // back the picked stop in Content, not the child model it was
                                // given.
                                if (confirmation.Confirmed && confirmation.Content != null)
                                {
                                    // Only a successful scan fixes the picked stop for the
                                    // trolley; the pack is added either way.
                                    if (result.Status == ScanStatusEnum.Success)
                                    {
                                        var stop = (ForeignKeyItem)confirmation.Content;
                                        _selectedTransferPointName = stop.Description;
                                        RaisePropertyChanged(() => SelectedTransferPointName);
                                        _selectedTransferPointId = stop.Id;
                                    }
                                    AddPack(result);
                                    HandleScanResults(result);
                                }
                            });
                        return;
                    }
                }


                // The pack's default stop is on the route here, so it becomes the trolley's stop
                // without asking.
                if (result.Status == ScanStatusEnum.Success)
                {
                    _selectedTransferPointName = result.Pack.DefaultTransferPointName;
                    RaisePropertyChanged(() => SelectedTransferPointName);
                    _selectedTransferPointId = result.Pack.DefaultTransferPointId;
                }
                AddPack(result);
                HandleScanResults(result);
            }
            else
            {
                if (result != null && result.Pack != null)
                {
                    if (!_stopsOnRoute.Select(x => x.Id).Contains(result.Pack.DefaultTransferPointId))
                    {
                        _selectTransferPoint.Raise(
                            new Confirmation()
                            {
                                Title = "Select Despatch Trolley",
                                Content = new SelectTransferPointChildModel()
                                {
                                    TransferPoints = _stopsOnRoute,
                                    ShowTransferPointList = false,
                                    Message = string.Format("The set {0} {1} is going to {2}, this is not on your route, are you sure you want to load it?", result.Pack.UniqueCode, result.Pack.Description, result.Pack.DefaultTransferPointName),
                                    ShowClearFilter = false
                                }
                            },
                            confirmation =>
                            {
                                if (confirmation.Confirmed)
                                {
                                    AddPack(result);
                                    HandleScanResults(result);
                                }
                            });
                        return;
                    }
                }

                AddPack(result);
                HandleScanResults(result);
            }
        }

        /// <summary>
        /// Clears the warning state left by any earlier scan before routing. A status other than
        /// Success, WarningWithAck or Fail falls to default, which plays no sound and does not end
        /// the scan.
        /// </summary>
        private void OnPackScanned(ScanPackDespatchIssueDTO result)
        {
            _hasWarningAcknowledged = false;
            _warningDTO = null;
            switch (result.Status)
            {
                case ScanStatusEnum.Success:
                    {
                        OnSuccessfulScan(result);
                        break;
                    }
                case ScanStatusEnum.WarningWithAck:
                    {                        
                            OnWarningScan(result);
                        break;
                    }
                case ScanStatusEnum.Fail:
                    {
                        FailScan(result);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// A duplicate is failed through FailScan; anything else goes on to the alert check, which
        /// leads to SetTransferPoint.
        /// </summary>
        private void OnSuccessfulScan(ScanPackDespatchIssueDTO result)
        {
            if (IsDuplicatePack(result, FailScan) == false)
            {
                GetPackAlerts(result, NoAlertFound, AlertFound);
            }
        }

        /// <summary>
        /// Same duplicate check as a success, but the user must confirm the warning before the
        /// alert check runs.
        /// </summary>
        private void OnWarningScan(ScanPackDespatchIssueDTO result)
        {
            if (IsDuplicatePack(result, FailScan) == false)
            {
                DisplayWarningMessage(result, NoAlertFound, AlertFound);
            }
        }

        private void DisplayWarningMessage(ScanPackDespatchIssueDTO result, Action<ScanPackDespatchIssueDTO> noAlertFoundCallback, Action<bool, string, ScanPackDespatchIssueDTO> alertFoundCallback)
        {
            Warning(result, noAlertFoundCallback, alertFoundCallback);
        }

        /// <summary>
        /// Fetches the warning text for the result's enumerated warning and its notifications, and
        /// only stores the result as scanPack once the reply arrives.
        /// </summary>
        private void Warning(ScanPackDespatchIssueDTO result, Action<ScanPackDespatchIssueDTO> noAlertFoundCallback, Action<bool, string, ScanPackDespatchIssueDTO> alertFoundCallback)
        {
            // Go the warning service to check if there is a warning message associated with the EnumeratedWarning.
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(new GetWarningsRequest
            {
                EntityFilter = new EnumeratedValuesFilterDTO
                {
                    EnumeratedValue = (long)result.EnumeratedWarningValue,
                    Type = EnumeratedTypeEnum.ScanPack,
                    Notifications = result.Notifications
                }
            },
              response =>
              {
                  scanPack = result;
                  RaiseWarningScreen(response.Entity, noAlertFoundCallback, alertFoundCallback);
                });
        }

        /// <summary>
        /// Copies the pack details onto the warning, keeps the callbacks for WarningConfirmed, then
        /// opens WarningView in the popup region with the warning as its context.
        /// </summary>
        private void RaiseWarningScreen(WarningDTO dto, Action<ScanPackDespatchIssueDTO> noAlertFoundCallback, Action<bool, string, ScanPackDespatchIssueDTO> alertFoundCallback)
        {
            // Display warning message.
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackGIAI = scanPack.Pack.GIAI;
            dto.PackUserCode = scanPack.Pack.UserCode;
            // The lot the user actually scanned is preferred over the pack's own lot number.
            dto.PackLot = scanPack.ScannedLotNumber.HasValue ? scanPack.ScannedLotNumber.ToString() : scanPack.Pack.LotNumber.ToString();
            this.SoundPlayerService.PlaySound("Failure.wav");
            _noAlertFoundCallback = noAlertFoundCallback;
            _alertFoundCallback = alertFoundCallback;
            // Subscribes before navigating, so the popup's reply on this event is not missed.
            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);

            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        /// <summary>
        /// Unsubscribes at once so one popup reply is handled once. A null reply means the user
        /// cancelled: the scan is logged and handled as a failure. Otherwise the scan is marked
        /// acknowledged and successful, and the stored callbacks continue with the alert check.
        /// </summary>
        private void WarningConfirmed(WarningDTO dto)
        {
            this.EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);

            _warningDTO = dto;

            if (dto == null)
            {
                UpdateScanResultDetails(this.scanPack.Id, "Scan Failed in client: Warning cancelled");

                this._hasWarningAcknowledged = false;
                this.scanPack.Status = ScanStatusEnum.Fail;
                this.HandleScanResults(this.scanPack);
            }
            else
            {
                this._hasWarningAcknowledged = true;
                this.scanPack.Status = ScanStatusEnum.Success;
                this.scanPack.Information = "OK";
                GetPackAlerts(scanPack, _noAlertFoundCallback, _alertFoundCallback);
            }
        }

        /// <summary>
        /// Returns true, after failing the result, logging it and invoking callback, when the pack
        /// cannot be added. Trackable packs are rejected by PackId. Non-trackable packs are
        /// rejected by PackId and lot only when quantity issue is enabled; with it off, scanning
        /// lot 4 twice passes here and AddPack raises that row's quantity to 2. A pack whose
        /// PackDetailId is in the model's excluded list is rejected last. A null collection skips
        /// every check.
        /// </summary>
        private bool IsDuplicatePack(ScanPackDespatchIssueDTO result, Action<ScanPackDespatchIssueDTO> callback)
        {
            if (this.PacksToIssue == null)
            {
                return false;
            }

            if (result.Pack.IsTrackable)
            {
                if (this.PacksToIssue.FirstOrDefault(p => p.PackId == result.Pack.PackId) != null)
                {
                    result.Status = ScanStatusEnum.Fail;
                    result.Information = "Item already added";
                    this.UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                    callback.Invoke(result);
                    return true;
                }
            }
            else
            {
                // The scanned lot number, when present, overrides the pack's lot number.
                int lot= result.Pack.LotNumber;
                if (result.ScannedLotNumber != null)
                    lot = (int)result.ScannedLotNumber;

                if (this.PacksToIssue.FirstOrDefault(p => p.PackId == result.Pack.PackId && p.Lot == lot) != null && SettingService.GetBooleanSetting(SettingEnum.CSSD_EnableNTPQuantityIssue))
                {
                    result.Status = ScanStatusEnum.Fail;
                    result.Information = "Item already added";
                    this.UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                    callback.Invoke(result);
                    return true;
                }
            }

            if (this.Model.ExcludedPackIds.Contains(result.Pack.PackDetailId))
            {
                result.Status = ScanStatusEnum.Fail;
                result.Information = "Item already added on another trolley";
                this.UpdateScanResultDetails(result.Id, "Scan Failed in client: " + result.Information);
                callback.Invoke(result);
                return true;
            }

            return false;
        }

        private void FailScan(ScanPackDespatchIssueDTO result)
        {
            this.OnFailedScan(result);
            this.HandleScanResults(result);
        }

        /// <summary>
        /// Shows the large failure notice only when the scanner display setting is on. Each
        /// notification is put on its own line under the failure text, with the pack code as extra
        /// info when known.
        /// </summary>
        private void OnFailedScan(ScanPackDespatchIssueDTO result)
        {
            if (this.SettingService.GetBooleanSetting(SettingEnum.Backshop_Retrieve_StopScannerDisplay))
            {
                this.SoundPlayerService.PlaySound("Failure.wav");
                var info = new StringBuilder(result.Information);

                if (result.Notifications != null && result.Notifications.Count > 0)
                {
                    foreach (string notification in result.Notifications)
                    {
                        info.AppendFormat("{0}{1}", Environment.NewLine, notification);
                    }
                }

                var data = new LargeNotificationData()
                {
                    Title = "SCAN FAILED",
                    Content = info.ToString()
                };

                if (result.Pack != null && result.Pack.UniqueCode != null)
                {
                    data.AdditionalInfo = result.Pack.UniqueCode;
                }

                this.RaiseLargeNotificationView(data);
            }
        }

        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            // Shows a copy of the data; closing the notice ends the scan process again, after
            // FailScan's own HandleScanResults.
            this._largeNotificationView.Raise(
                new Confirmation()
                {
                    Content = new LargeNotificationData()
                    {
                        Title = data.Title,
                        Content = data.Content,
                        AdditionalInfo = data.AdditionalInfo
                    }
                },
                confirmation =>
                {
                    EndScanProcess();
                });
        }
        
        private void NoAlertFound(ScanPackDespatchIssueDTO result)
        {
            SetTransferPoint(result);
        }

        /// <summary>
        /// Builds the row for a scan or trolley pack. A scan gets quantity 1 and the current
        /// regional time; a trolley pack takes its quantity and load time from the trolley's
        /// matching PackId and lot entry, falling back to now. The issue stop is the chosen stop if
        /// set, else the pack's default stop for a scan or the trolley's stop for a trolley pack.
        /// </summary>
        private void AddPack(ScanPackDespatchIssueDTO result, DespatchTrolleyPackDTO trolley = null)
        {
            var pack = result.Pack;

            int lot = pack.LotNumber;
            if (result.ScannedLotNumber != null)
                lot = (int)result.ScannedLotNumber;

            //Update the Quantity  and date loaded if It is addded via trolley
            if (trolley != null)
            {
                var packTracking = trolley.Packs.Where(p => p.PackId == pack.Id && p.LotNumber == lot).FirstOrDefault();
                if (packTracking != null)
                {
                    pack.Quantity = packTracking.Quantity;
                    pack.DateTimeLoaded = packTracking.DateTimeLoaded;
                }
            }

            var newPackToAdd = new DespatchIssuePackFullDTO()
            {
                Id = result.Pack.Id,
                DateTimeLoaded = trolley == null ? GetCurrentDateAndTimeInRegion() : result.Pack.DateTimeLoaded != null ? (DateTime)result.Pack.DateTimeLoaded : GetCurrentDateAndTimeInRegion(),
                Quantity = trolley == null ? 1 : result.Pack.Quantity,
                DefaultTransferPointId = result.Pack.DefaultTransferPointId,
                IsTrackable = result.Pack.IsTrackable,
                PackTracking = result.Pack,
                LotNumber = lot,
                Trolley = trolley != null ? new ForeignKeyItem()
                {
                    Id = trolley.Id,
                    Description = trolley.DespatchTrolleyName
                } : null,
                AddedByTrolley = trolley == null ? false : true,
                NewRecord = true
            };

            // Saves the confirmed warning against this add; this runs only when the user
            // acknowledged it in WarningConfirmed.
            if (_hasWarningAcknowledged)
            {
                CreateWarningHistory();
            }

            if (_selectedTransferPointId.HasValue)
            {
                newPackToAdd.IssueTransferPointId = _selectedTransferPointId.Value;
                newPackToAdd.IssueToTransferPointName = _selectedTransferPointName;
            }
            else
            {
                if (trolley == null)
                {
                    newPackToAdd.IssueTransferPointId = result.Pack.DefaultTransferPointId;
                    newPackToAdd.IssueToTransferPointName = result.Pack.DefaultTransferPointName;
                }
                else
                {
                    newPackToAdd.IssueTransferPointId = trolley.TrolleyTransferPointId.GetValueOrDefault();
                    newPackToAdd.IssueToTransferPointName = trolley.TrolleyTransferPointName;
                }
            }

          
            // Rows are merged only when PackId and lot match, the row came from no trolley, and
            // the new pack is not from a trolley. Trackable repeats were already refused by
            // IsDuplicatePack, so in practice this merges non-trackable scans: a lot 7 row of
            // quantity 2 becomes 3.
            var existingPack = this.PacksToIssue.FirstOrDefault(p => p.PackId == newPackToAdd.PackTracking.PackId && p.Lot == newPackToAdd.LotNumber && p.Model.Trolley == null);
            if (existingPack != null && !newPackToAdd.AddedByTrolley)
            {
                //Not Trackable just increase the Quantity.
                existingPack.Quantity = existingPack.Quantity + newPackToAdd.Quantity;

                if (trolley == null)
                {
                    existingPack.IsLastScan = true;
                }
            }
            else
            {// insert into the grid
                // A new row is marked as the last scan and placed at index 0, so the newest scan
                // shows at the top.
                var transportPack = new DespatchIssueViewModel.PackViewModel(newPackToAdd, isLastScan: true);              
                transportPack.Id = Guid.NewGuid();

                this.PacksToIssue.Insert(0, transportPack); //Add the item at the top.                                    

                if (result.Pack.IsTrackable)
                {
                    this._addedPackIds.Add(newPackToAdd.Id);
                }
            }

            // Only a scan ends the scan process and recounts the total; a trolley add leaves both
            // to its caller.
            if (trolley == null)
            {
                this.HandleScanResults(result);
                this.UpdateTotalQuantity();
            }

            this.ProcessNextPack();
        }

        /// <summary>
        /// Stamps the active module on the confirmed warning and saves it; the empty reply is
        /// ignored.
        /// </summary>
        private void CreateWarningHistory()
        {
            if (_warningDTO != null) //Not Null if there's a warning
            {
                _warningDTO.Module = this.AuthorizationService.ActiveModule;
                DataService.DispatchRequest<SaveWarningRequest, EmptyResponse>(
                    new SaveWarningRequest
                    {
                        Entity = _warningDTO
                    },
                    response =>
                    {

                    });
            }
        }


        /// <summary>
        /// Every path that finishes a scan comes here. A failure keeps the scanned code on screen;
        /// a success clears it through the setter, ready for the next scan.
        /// </summary>
        private void HandleScanResults(ScanPackDespatchIssueDTO result)
        {
            this.LastScanResult = result;

            if (result.Status == ScanStatusEnum.Fail)
            {
                this.SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                this.SoundPlayerService.PlaySound("Success.wav");
                this.ScannedCode = string.Empty;
            }

            this.EndScanProcess();
        }

        /// <summary>
        /// Raising ScannedCodeValidated lets the view react to the finished scan; focus goes back
        /// to the scan box.
        /// </summary>
        private void EndScanProcess()
        {
            this.ScannedCodeValidated.Raise(new Notification());
            this.IsScanFocused = true;
        }

        /// <summary>
        /// Logs client-side failure text against the server's scan record. It is skipped when there
        /// is no scan id or the id is empty; the reply is ignored.
        /// </summary>
        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            if (scanId != null && scanId != Guid.Empty)
            {
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(
                    true,
                    new UpdateScanResultRequest
                    {
                        EntityId = (Guid)scanId,
                        AdditionalInformation = additionalInformation
                    },
                    response =>
                    {
                        
                    });
            }
        }

        /// <summary>
        /// Recomputes the total from scratch as the sum of row quantities, so rows of 1, 1 and 3
        /// give 5. Then it notifies the view.
        /// </summary>
        private void UpdateTotalQuantity()
        {
            // Work out the new total quantity.
            this._totalQuantity = 0;
            foreach (var packToIssue in this.PacksToIssue)
            {
                this._totalQuantity += packToIssue.Quantity;
            }

            this.RaisePropertyChanged(() => this.TotalQuantity);
        }

        private void ProcessNextPack()
        {

        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// The alert service's verdict. If the scan may proceed, it continues to stop selection;
        /// otherwise it is logged and turned into a failure carrying the alert text.
        /// </summary>
        private void AlertFound(bool canProceed, string info, ScanPackDespatchIssueDTO result)
        {
            if (canProceed)
            {
                SetTransferPoint(result);
                return;
            }
            else
            {
                UpdateScanResultDetails(result.Id, "Scan Failed in client: Alert failed: " + info);

                result.Status = ScanStatusEnum.Fail;
                result.Information = info;
            }

            this.HandleScanResults(result);
        }

        [Import]
        public IPackAlertService PackAlertService { get; set; }
        
        /// <summary>
        /// Only packs flagged with an alert query the alert service, with a failure sound before
        /// its dialog. The service's verdict is passed on with the result, and a pack without an
        /// alert goes straight to noAlertFoundCallback.
        /// </summary>
        private void GetPackAlerts(ScanPackDespatchIssueDTO result, Action<ScanPackDespatchIssueDTO> noAlertFoundCallback, Action<bool, string, ScanPackDespatchIssueDTO> alertFoundCallback)
        {
            if (result.Pack.IsAlertAssigned)
            {
                this.SoundPlayerService.PlaySound("Failure.wav");
                this.PackAlertService.GetPackAlerts(
                    new PackAlertRequirement()
                    {
                        PackDetailId = result.Pack.PackDetailId,
                        ScannedArea = ScannedAreaEnum.DespatchTransport,
                        Callback = (canProceed, info) =>
                        {
                            alertFoundCallback.Invoke(canProceed, info, result);
                        }
                    });
            }
            else
            {
                noAlertFoundCallback.Invoke(result);
            }
        }

        #endregion

        #region Protected Implementation

        protected override void DispatchSaveRequest(Action<DespatchTransportTrolleyDTO> onSaved)
        {
        
        }

        #endregion

        #region Public Overrides

        /// <summary>
        /// Always allows saving; the packs are handed back to the model in OnGoBack instead.
        /// </summary>
        public override bool CanSave()
        {
            return true;
        }

        protected override void CreateDefaultModel()
        {
            
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Each new value is run through the scan modifier before it is stored. When the modifier
        /// reports auto-enter, the scan is dispatched immediately. Assigning the current value does
        /// nothing.
        /// </summary>
        public string ScannedCode
        {
            get { return this._scannedCode; }
            set
            {
                if (this._scannedCode != value)
                {
                    ScanValueModifierResult valueStatus = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = valueStatus.Code;
                    RaisePropertyChanged(() => this.ScannedCode);

                    if (valueStatus.IsAutoEnter)
                    {
                        this.DoScan.Execute(null);
                    }
                }
            }
        }

        #region Public Methods

        /// <summary>
        /// Resets all scan state and starts a new collection. It takes the trolley from the region
        /// context, along with any stop already set on it, and loads the trolley's existing packs
        /// without last-scan marks. It then fetches the stops for the RouteId parameter.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            this._totalQuantity = 0;
            this.ScannedCode = null;
            this.LastScanResult = null;
            this.IsScanFocused = true;
            this._selectedTransferPointId = null;
            this._selectedTransferPointName = string.Empty;
            this._packsToIssue = new ObservableCollection<DespatchIssueViewModel.PackViewModel>();
            this.RaisePropertyChanged(() => this.PacksToIssue);

            this.Model = navigationContext.NavigationService.Region.Context as DespatchTransportTrolleyDTO;
            this._addedPackIds = new List<Guid>();

            if (this.Model != null)
            {
                if (!string.IsNullOrEmpty(this.Model.Name))
                {
                    this.Title = "Add Items for " + this.Model.Name;
                }

                if (this.Model.TransferPoint != null)
                {
                    _selectedTransferPointId = this.Model.TransferPoint.Id;
                    _selectedTransferPointName = this.Model.TransferPoint.Description;
                }

                if (this.Model.Packs != null)
                {
                    if (this.Model.Packs.Any())
                    {
                        foreach (var item in this.Model.Packs)
                        {                            
                            _packsToIssue.Add(new DespatchIssueViewModel.PackViewModel(item, isLastScan: false));
                            this._addedPackIds.Add(item.Id);
                        }
                        this.RaisePropertyChanged(() => this.PacksToIssue);
                        this.UpdateTotalQuantity();
                    }
                }
            }     

            var routeId = Guid.Empty;
            // A missing or unparsable RouteId leaves routeId as Guid.Empty, and the stops are
            // still requested with it.
            Guid.TryParse(navigationContext.Parameters["RouteId"], out routeId);

            GetStopsForRoute(routeId);

        }

        /// <summary>
        /// Hands the rows back to the model. The selected stop name is written onto each pack, and
        /// the id only when one is set. packs is a deferred query over the same row models, so the
        /// list built afterwards holds the stamped packs.
        /// </summary>
        protected override void OnGoBack(bool canContinue)
        {
            var packs = from x in this._packsToIssue
                        select x.Model;

            foreach(var item in packs)
            {
                item.PackTracking.DefaultTransferPointName = _selectedTransferPointName;
                if (_selectedTransferPointId.HasValue)
                {
                    item.PackTracking.DefaultTransferPointId = _selectedTransferPointId.Value;
                }
            }
           
            this.Model.Packs = new List<DespatchIssuePackFullDTO>(packs);           
            base.OnGoBack(canContinue);
        }

        /// <summary>
        /// Clears the stops before the request so a previous route's list is not used while the new
        /// one loads.
        /// </summary>
        private void GetStopsForRoute(Guid routeId)
        {
            this._stopsOnRoute = new List<ForeignKeyItem>();
            this.DataService.DispatchRequest<GetStopsForRouteRequest, StopListResponse>(
                new GetStopsForRouteRequest()
                {
                    RouteId = routeId
                },
                response =>
                {
                    _stopsOnRoute = new List<ForeignKeyItem>(response.Entities);
                });
        }

        #endregion

        /// <summary>
        /// Read-only; OnNavigatedToView replaces the collection and raises the change itself.
        /// </summary>
        public ObservableCollection<DespatchIssueViewModel.PackViewModel> PacksToIssue
        {
            get { return this._packsToIssue; }
        }

        public ScanPackDespatchIssueDTO LastScanResult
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

        /// <summary>
        /// Kept current by UpdateTotalQuantity, which raises its change notice.
        /// </summary>
        public int TotalQuantity
        {
            get { return this._totalQuantity; }
        }
        
        public bool IsScanFocused
        {
            get { return this._isScanFocused; }
            set
            {
                if (this._isScanFocused != value)
                {
                    this._isScanFocused = value;
                    RaisePropertyChanged(() => this.IsScanFocused);
                }
            }
        }

        public string SelectedTransferPointName
        {
            get { return _selectedTransferPointName; }
            set
            {
                if (_selectedTransferPointName != value)
                {
                    _selectedTransferPointName = value;
                    RaisePropertyChanged(() => this.SelectedTransferPointName);
                }
            }
        }

        #endregion

        #region Interaction Requests

        /// <summary>
        /// Raised at the end of each finished scan through EndScanProcess.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public IInteractionRequest SelectTransferPoint
        {
            get { return _selectTransferPoint; }
        }

        public IInteractionRequest LargeNotificationView
        {
            get { return this._largeNotificationView; }
        }

        #endregion

        /// <summary>
        /// Content for the stop dialog. ShowTransferPointList is true when the user must pick a
        /// stop, and false for the yes or no check on an off-route pack.
        /// </summary>
        public sealed class SelectTransferPointChildModel
        {
            public IEnumerable<ForeignKeyItem> TransferPoints { get; set; }
            public string Message { get; set; }
            public bool ShowTransferPointList { get; set; }
            public bool ShowClearFilter { get; set; }
        }
    }
}
