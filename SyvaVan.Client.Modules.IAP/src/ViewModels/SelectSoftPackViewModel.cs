/*
 * Lets the user pick a pack from search results or by scanning a code, then closes itself and
 * opens the produce-soft-pack popup for that pack's id. Each search first loads the instrument
 * pack item types to find the one named SoftPack. It stores that id and restricts the search
 * filter and later scan requests to it. A scanned code is passed through the authorization
 * modifier and sent to the server, and the result status picks the path. Warning shows a popup and
 * waits for an event, Process goes straight to the produce view, and any other status is kept as
 * the last result. Each scan that reaches a final status plays a sound, raises
 * ScannedCodeValidated and refocuses the scan input. The locate command opens a lookup popup, and
 * the pack chosen there comes back by event and is scanned like typed input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Core;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Requests.IAP;
using SyvaVan.Common.Requests.Inventory;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.Responses.Inventory;
using SyvaVan.Common.Responses.IAP;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    [Export(typeof(ISelectSoftPackViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class SelectSoftPackViewModel : SearchResultsViewModel<PackFilterDTO, PackHeaderDTO>, ISelectSoftPackViewModel
    {
        private readonly string _title = "Select Pack";
        private string _operator;
        private string _scannedCode;
        /// <summary>
        /// Holds the latest scan whose status was neither Warning nor Process, Error included. It
        /// is cleared to null once a pack is sent for processing.
        /// </summary>
        private ScanPackResultDTO _lastScanResult;
        /// <summary>
        /// Sent as IsLookupCode with each scan request and reset to false as soon as that request's
        /// response arrives.
        /// </summary>
        private bool _isLookupCode;

        private readonly DelegateCommand _processSoftPackCommand;
        private readonly DelegateCommand _closeCommand;
        private readonly DelegateCommand _locatePackCommand;
        private readonly DelegateCommand _scanCommand;
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Scan requests carry this id, which stays Guid.Empty until a search has found the
        /// SoftPack item type.
        /// </summary>
        private Guid _softPackItemId = Guid.Empty;
        /// <summary>
        /// Set true after navigation, after each final scan result and after the lookup popup
        /// returns. The setter only notifies on change, so setting true while it is already true
        /// raises nothing.
        /// </summary>
        private bool _isScanFocused;

        [ImportingConstructor]
        public SelectSoftPackViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            // Enablement depends on the selected result. OnSelectedResultChanged calls
            // RaiseCanExecuteChanged so the bound button follows the selection.
            _processSoftPackCommand = new DelegateCommand(ProcessSoftPack, CanProcessSoftPack);
            _closeCommand = new DelegateCommand(CloseSelectSoftPack);
            _locatePackCommand = new DelegateCommand(LocateScanPacks);
            _scanCommand = new DelegateCommand(GetPackRequest);

            // Created in the constructor so HandleScanResults can always raise it, even for a scan
            // that arrives before anything else runs.
            ScannedCodeValidated = new InteractionRequest<Notification>();
        }

        public ICommand LocatePack
        {
            get { return _locatePackCommand; }
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand; }
        }

        private void CloseSelectSoftPack()
        {
            base.GoBack();
        }

        private void GetPackRequest()
        {
            // Empty or whitespace codes do nothing, so pressing scan on a blank input sends no
            // request.
            if (String.IsNullOrWhiteSpace(ScannedCode) == false)
            {
                DispatchGetPackRequest();
            }
        }

        private void DispatchGetPackRequest()
        {
            if (string.IsNullOrWhiteSpace(ScannedCode) == false)
            {

                // The request pairs the scanned code with the SoftPack item type id found by the
                // last search.
                var request = new GetSoftPackForIAPRequest
                {

                    ScanRequest = new ScanRequestDTO
                    {
                        ScannedCode = this.ScannedCode,
                        IsLookupCode = _isLookupCode
                    },
                    InstrumentSoftPackItemTypeId = _softPackItemId
                };

                DataService.DispatchRequest<GetSoftPackForIAPRequest, IAPScanPackFullResponse>(request,
                        response =>
                        {
                            // The flag is reset before the result is handled, so any scan started
                            // from the handling is sent as a normal scan.
                            _isLookupCode = false;
                            OnPackScanned(response.ScanPackResult);
                        });
            }
        }

        private void OnPackScanned(ScanPackResultDTO result)
        {
            // Warning returns here with no sound and no notification. Those come later from
            // WarningConfirmed, once the user answers the popup.
            switch (result.Status)
            {
                case ScanStatusEnum.Warning:
                    Warning(result);
                    return;
                case ScanStatusEnum.Process:
                    // Navigation and clearing the code happen before the sound and refocus, so the
                    // focus request comes after the view change.
                    ScannedSoftPackProcess(result);
                    HandleScanResults(result);
                    return;
            }

            // Reached for every status other than Warning and Process. For example, an Error
            // result is stored here and then plays the failure sound.
            LastScanResult = result;
            HandleScanResults(result);
        }

        private void HandleScanResults(ScanPackResultDTO result)
        {
            // Only Error plays the failure sound. Every other status that reaches this method
            // plays the success sound.
            if (result.Status == ScanStatusEnum.Error)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                SoundPlayerService.PlaySound("Success.wav");
            }

            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        private void UpdateScanResultDetails(Guid? scanId, string additionalInformation)
        {
            // A null or Guid.Empty scan id sends nothing. Otherwise the update is dispatched with
            // an empty callback, so nothing waits on its outcome.
            if (scanId.HasValue && scanId != Guid.Empty)
            {
                DataService.DispatchRequest<UpdateScanResultRequest, EmptyResponse>(
                    true,
                    new UpdateScanResultRequest
                    {
                        EntityId = scanId.Value,
                        AdditionalInformation = additionalInformation
                    }, response => { });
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

        private void ProcessSoftPack()
        {
            // Repeats the CanProcessSoftPack check, so executing the command while the selection
            // is null or locked does nothing.
            if (SelectedResult != null && !SelectedResult.IsLocked)
            {
                Guid id = SelectedResult.Id;
                ProcessSoftPack(id);
            }
        }

        /// <summary>
        /// Holds the scan result between Warning and WarningConfirmed. Each warning response
        /// overwrites it, so the popup answer applies to the latest warning scan.
        /// </summary>
        private ScanPackResultDTO scanPack;

        private void Warning(ScanPackResultDTO result)
        {
            DataService.DispatchRequest<GetWarningsRequest, GetWarningResponse>(
                new GetWarningsRequest
                {
                    EntityFilter = new EnumeratedValuesFilterDTO
                    {
                        EnumeratedValue = (long)result.EnumeratedWarningValue,
                        Type = EnumeratedTypeEnum.Lookups,
                        Notifications = result.Notifications
                    }
                }
                , response =>
                {
                    scanPack = result;
                    RaiseWarningScreen(response.Entity);
                });
        }

        private void RaiseWarningScreen(WarningDTO dto)
        {
            // Copies the pack's identity onto the warning so the popup can show which pack it is
            // about. This relies on scanPack having been set by Warning just before this call.
            dto.PackId = scanPack.Pack.Id;
            dto.PackCode = scanPack.Pack.UniqueCode;
            dto.PackDescription = scanPack.Pack.Description;
            dto.PackUserCode = scanPack.Pack.UserCode;
            dto.PackGIAI = scanPack.Pack.GIAI;

            SoundPlayerService.PlaySound("Failure.wav");
            // The subscription is made before the popup opens so its answer is caught.
            // WarningConfirmed unsubscribes first thing, which makes each subscription handle
            // exactly one answer.
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Subscribe(WarningConfirmed);
            RegionManager.Regions["PopupRegion"].Context = dto;
            RegionManager.RequestNavigate("PopupRegion", "WarningView");
        }

        private void WarningConfirmed(WarningDTO dto)
        {
            EventAggregator.GetEvent<CompositePresentationEvent<WarningDTO>>().Unsubscribe(WarningConfirmed);
            // A null answer means the warning was cancelled. The server-side scan record is
            // annotated, the result becomes Error and the failure sound plays.
            if (dto == null)
            {
                UpdateScanResultDetails(scanPack.Id, "Scan Failed in client: Warning cancelled");
                scanPack.Status = ScanStatusEnum.Error;
                HandleScanResults(scanPack);
                return;
            }
            // On confirmation the result is turned into a Process result and announced with the
            // success sound before the pack is sent for processing.
            scanPack.Status = ScanStatusEnum.Process;
            scanPack.Information = "OK";
            HandleScanResults(scanPack);
            ScannedSoftPackProcess(scanPack);
        }

        private void ScannedSoftPackProcess(ScanPackResultDTO result)
        {
            // Clearing the code goes through the ScannedCode setter, so the authorization modifier
            // also runs on the empty value.
            ProcessSoftPack(result.Pack.Id);
            ScannedCode = string.Empty;
            LastScanResult = null;
        }

        private void ProcessSoftPack(Guid softPackId)
        {
            // This view is closed first, then the produce view opens in the popup region with the
            // pack id as the "id" query parameter.
            base.GoBack();
            var query = new UriQuery();
            query.Add("id", softPackId.ToString());
            NavigateToView("PopupRegion", "ProduceSoftPackView", query);
        }

        public override string Title
        {
            get { return _title; }
        }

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

        public string ScannedCode
        {
            get { return _scannedCode; }
            set
            {
                // The comparison is against the raw input, while the stored code is the modifier's
                // output. If the modifier reports auto-enter, the scan is dispatched during this
                // same assignment, so typing or scanning such a value needs no separate command.
                if (_scannedCode != value)
                {
                    var checking = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = checking.Code;
                    RaisePropertyChanged(() => ScannedCode);
                    if (checking.IsAutoEnter)
                    {
                        DoScan.Execute(null);
                    }
                }
            }
        }

        public ScanPackResultDTO LastScanResult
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

        public ICommand ProcessSoftPacksCommand
        {
            get { return _processSoftPackCommand; }
        }

        private bool CanProcessSoftPack()
        {
            bool result = false;

            // True only when a result is selected and that result is not locked.
            if (SelectedResult != null && !SelectedResult.IsLocked)
            {
                result = true;
            }

            return result;
        }

        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribing first makes the lookup subscription one-shot, matching the single
            // subscribe in LocateScanPacks.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);
            if (result != null)
            {
                // The modifier is applied without its auto-enter, so only the DoScan below sends a
                // request.
                _scannedCode = AuthorizationService.ScanValueApplyModifier(result.UniqueCode).Code;
                RaisePropertyChanged(() => ScannedCode);
                DoScan.Execute(null);
            }

            // Runs even when the lookup was closed with no choice, so focus always returns to the
            // scan input.
            IsScanFocused = true;
        }

        private void LocateScanPacks()
        {
            // The subscription is made before the popup opens, so the pack picked in the lookup
            // view reaches SetSelectedScannedCode.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);

            var trackedEntityStatus = new List<TrackedEntityStatusEnum>
            {
                TrackedEntityStatusEnum.LoadingInProgress,
                TrackedEntityStatusEnum.LoadingIncomplete,
                TrackedEntityStatusEnum.Found,
                TrackedEntityStatusEnum.ConditionalLoadingComplete,
                TrackedEntityStatusEnum.LoadingComplete,
                TrackedEntityStatusEnum.CyclePreProcessing,
                TrackedEntityStatusEnum.PreinspectionInProgress,
                TrackedEntityStatusEnum.PreinspectionIncomplete,
                TrackedEntityStatusEnum.PreinspectionComplete,
                TrackedEntityStatusEnum.InWasher,
                TrackedEntityStatusEnum.CycleFailedOnMachine,
                TrackedEntityStatusEnum.CleanInProgress,
                TrackedEntityStatusEnum.CleanIncomplete,
                TrackedEntityStatusEnum.CleanComplete,
                TrackedEntityStatusEnum.UnloadingInProgress,
                TrackedEntityStatusEnum.UnloadingIncomplete,
                TrackedEntityStatusEnum.DryingInProgress,
                TrackedEntityStatusEnum.Dried,
                TrackedEntityStatusEnum.AssemblyInProgress,
                TrackedEntityStatusEnum.AssemblyIncomplete,
                TrackedEntityStatusEnum.Assembled,
                TrackedEntityStatusEnum.SterilizingInProgress,
                TrackedEntityStatusEnum.Sterilized,
                TrackedEntityStatusEnum.Damaged,

                TrackedEntityStatusEnum.InventoryInProgress,
                TrackedEntityStatusEnum.LoadingInProgress,
                TrackedEntityStatusEnum.InventoryComplete,
                TrackedEntityStatusEnum.Stored
            };

            // With this setting on, the lookup also offers packs in the extra statuses added
            // below, on top of the fixed list.
            if (SettingService.GetBooleanSetting(SettingEnum.GeneralUtilizeInProcessAreasAndCustomPacks))
            {
                trackedEntityStatus.Add(TrackedEntityStatusEnum.InWarehouse);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.InTransit);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.InLoad);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.CyclePostProcessing);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.CycleRunning);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.CycleComplete);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Dirty);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.DryingWaiting);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.AssemblyWaiting);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.SterilizingWaiting);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Extended);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Reset);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.NonCompliant);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Shortage);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.OutSourceContainer);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Filling);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Filled);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Sterilizing);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.SenselessLoadingInProgress);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.SenselessLoadingComplete);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.ScanInRacking);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.OutSourcingKit);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.RepairInProgress);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.RepairComplete);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.ReturnedFromRepair);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.SentForRepair);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Recalled);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Quarantined);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Lost);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Retired);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Reprocessing);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.ManualCleanInProgress);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.ManualCleanComplete);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.SoakingInProgress);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.SoakingComplete);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.UltrasonicInProgress);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.LoanIn);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.LoanOut);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Returned);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Delivered);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Dispatched);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Received);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.InUse);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Used);
                trackedEntityStatus.Add(TrackedEntityStatusEnum.Expired);
            }

            // IsTrackable is left null, and the status list is sent as an array.
            var entityFilter = new ScanPackLookUpFilterDTO
            {
                IsTrackable = null,
                PackStatus = trackedEntityStatus.ToArray()
            };

            NavigateToView("PopupRegion", "ScanPackLookUpView", null, entityFilter);
        }

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            // Re-evaluates CanProcessSoftPack whenever the selection changes.
            _processSoftPackCommand.RaiseCanExecuteChanged();
        }

        public override void OnFilterChanged(PackFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            // Every filter change runs a new search immediately.
            this.Search();
        }

        public override bool RefreshWhenNavigatedBackToView
        {
            get { return false; }
        }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<PackHeaderDTO>> callback)
        {
            // The item types are reloaded on each search, and the SoftPack id is refreshed from
            // them each time.
            _dataService.GetAllInstrumentPackItemTypes(instrumentPackItemTypes =>
            {
                // The first item type whose Name equals LookupNameEnum.SoftPack is taken. If there
                // is none, no search request is sent and the callback is never invoked.
                var softPackItemType = instrumentPackItemTypes.FirstOrDefault(pi => pi.Name == LookupNameEnum.SoftPack);
                if (softPackItemType != null)
                {
                    _softPackItemId = softPackItemType.Id;
                    // The id is written into the filter and kept for scan requests, so searches
                    // and scans use the same item type.
                    Filter.InstrumentPackItemTypeId = _softPackItemId;
                    var request = new SearchPackRequest {EntityFilter = Filter};
                    DataService.DispatchRequest<SearchPackRequest, PackSearchResponse>(request, response => callback(response));
                }
            }, false);
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // After the base navigation handling, focus is put on the scan input so the user can
            // scan without clicking.
            IsScanFocused = true;
        }
    }
}
