/*
 * A view model for reprinting transfer notes, either from a filtered search list or from the
 * transfer found by scanning a pack code. Scanned codes pass through
 * AuthorizationService.ScanValueApplyModifier, and an auto-enter result runs the scan command at
 * once. The pack request goes to DataService. A Success response reprints the returned invoice,
 * then records the result, raises ScannedCodeValidated, refocuses the scan input and plays a
 * sound. A reprint opens a print popup or prints directly, depending on workstation settings read
 * in OnNavigatedToView, so that navigation must happen before any reprint.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Transfer.Services;
using SyvaVan.Common.Requests.Transfer;
using SyvaVan.Common.Responses;
using SyvaVan.Common.Responses.Transfer;
using Microsoft.Practices.Prism;

using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Manage the Transfer reprint logic
    /// </summary>
    [Export(typeof(ITransferReprintViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public sealed class TransferReprintViewModel
        : SearchResultsViewModel<TransferReprintFilterDTO, TransferReprintDTO>, ITransferReprintViewModel
    {
        private readonly ITransferPrintService _transferPrintService;
        private DelegateCommand _fliterCommand;
        private DelegateCommand _printCommand;
        private DelegateCommand _scanCommand;
        private DelegateCommand _LocatePackCommand;
        private string _operator;
        private bool _isScanFocused;
        private string _scannedCode;
        private bool _isLookupCode;
        private bool _isAutoEntered;
        private TransferReprintPackScanResultDTO _lastScanResult;
        /// <summary>
        /// Read from the region context in OnNavigatedToView. PerformReprint reads it without a
        /// null check, so it must be set before any reprint.
        /// </summary>
        private TransferWorkstationDTO _transferWorkstation;
        private readonly InteractionRequest<Confirmation> _transferPrintOption;

        [Import]
        public ITransferPrintService TransferPrintService { get; set; }

        /// <summary>
        /// Construct the viewmodel.
        /// </summary>
        [ImportingConstructor]
        public TransferReprintViewModel(ITransferPrintService transferPrintService)
        {
            _transferPrintService = transferPrintService;
            _fliterCommand = new DelegateCommand(CreateFilter);
            // CanReprint needs a selected result. OnSelectedResultChanged calls
            // RaiseCanExecuteChanged so the button tracks the selection.
            _printCommand = new DelegateCommand(Print, CanReprint);
            _scanCommand = new DelegateCommand(TransferGetPackRequest);
            _LocatePackCommand = new DelegateCommand(LocateScanPacks);
            _transferPrintOption = new InteractionRequest<Confirmation>();
            ScannedCodeValidated = new InteractionRequest<Notification>();
        }

        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        public ICommand LocatePack
        {
            get
            {
                return _LocatePackCommand;
            }
        }

        #region Search Commands

        public ICommand FilterCommand
        {
            get { return _fliterCommand; }
        }

        public ICommand PrintCommand
        {
            get { return _printCommand; }
        }

        #endregion

        public override string Title
        {
            get { return "Transfer Reprint"; }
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
                if (_scannedCode != value)
                {
                    // The modifier may rewrite the raw scanner value and may flag it as
                    // auto-enter. The stored code is the rewritten one, not the value passed in.
                    var valueResult = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = valueResult.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    // Recorded so that SetSelectedScannedCode can tell whether this setter already
                    // ran the scan.
                    _isAutoEntered = valueResult.IsAutoEnter;
                    // Runs synchronously after the new code is stored, so TransferGetPackRequest
                    // sends the modified code.
                    if (valueResult.IsAutoEnter) DoScan.Execute(null);
                }

            }
        }

        public TransferReprintPackScanResultDTO LastScanResult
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

        #region Commands

        private void CreateFilter()
        {
            // Opens the filter popup with the current Filter. A search runs only when the changed
            // filter comes back through OnFilterChanged.
            NavigateToView("PopupRegion", "TransferReprintFilterView", null, Filter);
        }

        private bool CanReprint()
        {
            return SelectedResult != null;
        }

        private void Print()
        {
            // The command's CanExecute normally blocks this, but a direct call with no selection
            // throws.
            if (!CanReprint()) throw new InvalidOperationException();

            // The selected result's Id is used as the invoice id to reprint.
            PerformReprint(SelectedResult.Id);
        }

        #endregion

        private void PerformReprint(Guid invoiceId)
        {
            {
                // Either flag forces the print popup. For example, IsDisplayPrintOption false with
                // DefaultCopies 0 still opens TransferPrintView with the id in the query. Only a
                // non-zero default with no option display prints directly.
                if (_transferWorkstation.IsDisplayPrintOption || _transferWorkstation.DefaultCopies == 0)
                {
                    var queryString = new UriQuery
                                          {
                                              {"id" , invoiceId.ToString()},

                                          };
                    NavigateToView("PopupRegion", "TransferPrintView", queryString, null);
                    return;
                }

                TransferPrintService.PrintTransferNote(invoiceId);

            }
        }

        /// <summary>
        /// Shows the scan pack view dialog to allow the user to select a scanned code.
        /// </summary>
        private void LocateScanPacks()
        {
            // Subscribes just before opening the lookup popup. SetSelectedScannedCode unsubscribes
            // on the first event, so each lookup handles exactly one published result.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);
            var scanFilter = new ScanPackLookUpFilterDTO { IsTrackable = null };
            NavigateToView("PopupRegion", "ScanPackLookUpView", null, scanFilter);
        }

        /// <summary>
        /// Sets the selected pack scanned code in the reprint UI.
        /// </summary>
        /// <param name="result">The result of a the scan lookup request selection.</param>
        private void SetSelectedScannedCode(ScanPackLookUpResultDTO result)
        {
            // Unsubscribes first, so later publications of this event no longer reach this view
            // model. A null result, such as a closed lookup, only restores focus.
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Unsubscribe(SetSelectedScannedCode);

            if (result != null)
            {
                // Set before ScannedCode so any request dispatched is marked as a lookup
                // code; it is cleared when the response arrives.
                _isLookupCode = true;
                // Cleared so a stale flag from an earlier scan cannot suppress the scan below. If
                // UniqueCode equals the current ScannedCode, the setter does nothing and the flag
                // stays false, so DoScan still runs here.
                _isAutoEntered = false;
                ScannedCode = result.UniqueCode;
                // Runs the scan only when the modifier did not already auto-enter it from the
                // ScannedCode setter.
                if (!_isAutoEntered) DoScan.Execute(null);
            }

            IsScanFocused = true;
        }

        private void TransferGetPackRequest()
        {

            // A null or whitespace code dispatches nothing, so no result, sound or focus change
            // follows.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                DataService.DispatchRequest<GetTransferReprintPackRequest, TransferReprintPackScanResponse>(
                    new GetTransferReprintPackRequest
                    {
                        ScannedCode = ScannedCode,
                        IsLookupCode = _isLookupCode
                    },
                    response =>
                    {
                        // Cleared when the response arrives, so later manual scans are sent with
                        // IsLookupCode false.
                        _isLookupCode = false;
                        OnPackScanned(response.Entity);
                    });
            }
        }

        private void OnPackScanned(TransferReprintPackScanResultDTO entity)
        {
            //if the scanned pack, re-print the invoice
            if (entity.Status == Common.Enums.ScanStatusEnum.Success)
            {
                // Reads InvoiceId.Value only for a Success status. The reprint, possibly a popup
                // navigation, starts before LastScanResult is updated.
                PerformReprint(entity.InvoiceId.Value);
            }

            LastScanResult = entity;
            EndScanProcess();
            // Only Failure plays the failure sound. Every other status, including Success, plays
            // Success.wav.
            if (entity.Status == Common.Enums.ScanStatusEnum.Failure)
            {
                SoundPlayerService.PlaySound("Failure.wav");
            }
            else
            {
                SoundPlayerService.PlaySound("Success.wav");
            }
        }

        private void EndScanProcess()
        {
            // Sends an empty notification for the view to act on, then returns focus to the scan
            // input for the next scan.
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// We perform the initial search manually as we need to wait for the data from the navigation event to be performed
        /// before our initial search
        /// </summary>
        public override bool PerformInitialSearch
        {
            get { return false; }
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            //Get our system settings from the navigation event first
            _transferWorkstation = GetDataFromRegionContext<TransferWorkstationDTO>();

            base.OnNavigatedToView(navigationContext, callback);
            // Resets the scan area on each arrival: the current operator's name, no code, focus on
            // the scan input and no previous result.
            Operator = AuthorizationService.OperatorFullName;
            ScannedCode = null;
            IsScanFocused = true;
            LastScanResult = null;
        }

        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();

            // Re-evaluates CanReprint so PrintCommand enables or disables with the new selection.
            _printCommand.RaiseCanExecuteChanged();
        }

        public override void OnFilterChanged(TransferReprintFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            // Each filter change passed here runs Search straight away, because
            // PerformInitialSearch is false.
            Search();
        }

        /// <summary>
        /// Coming back from the filter, print or lookup popups does not request a refresh from the
        /// base class. OnNavigatedBackToView only restores focus.
        /// </summary>
        public override bool RefreshWhenNavigatedBackToView { get { return false; } }

        protected override void DispatchSearchRequest(Action<SearchEntityResponse<TransferReprintDTO>> callback)
        {
            // Sends the current Filter and passes the typed response straight to the base class
            // callback.
            DataService.DispatchRequest<SearchTransferReprintRequest, TransferReprintSearchResponse>(new SearchTransferReprintRequest { EntityFilter = Filter }, response => callback(response));
        }

        public override void OnNavigatedBackToView(NavigationContext navigationContext)
        {
            base.OnNavigatedBackToView(navigationContext);

            IsScanFocused = true;

        }

        /// <summary>
        /// Raised by EndScanProcess after every pack scan response.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        #region Printing Requests
        public IInteractionRequest TransferPrintOption { get { return _transferPrintOption; } }
        #endregion
    }
}
