/*
 * Lets the user pick a loaded washer cart for a washer, either from a list or by scanning its
 * code, and then opens a confirmation view. Navigation supplies the washer id, and InitViewData
 * clears the selection and scan text and loads the carts. A scan sends a request to the data
 * service, and the response either selects the cart and confirms it at once or shows why the scan
 * failed. Selecting a cart, from the list or by scan, enables the confirm command. Confirming
 * leaves this view and opens the confirmation popup with the cart and washer ids.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Logging;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WashRoom.Events;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.TransferObjects.Washer;
using System;
using System.Linq;
using Microsoft.Practices.Prism;
using SyvaVan.Client.Infrastructure;
using Microsoft.Practices.Prism.Regions;


namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    [Export(typeof(ISelectWasherCartViewModel))]
    public sealed class SelectWasherCartViewModel : NavigationAwareViewModel, ISelectWasherCartViewModel
    {
        private ObservableCollection<WasherCartHeaderDTO> _washerCarts;
        /// <summary>
        /// Null and Guid.Empty both mean no cart is chosen; the confirm command is enabled only for
        /// any other value.
        /// </summary>
        private Guid? _selectedWasherCartId;

        #region Scanning

        private string _scannedCode;
        private ScanWasherCartResultDTO _lastScanResult;
        private bool _isScanFocused;
        /// <summary>
        /// Set from the navigation parameters in OnNavigatedToView and passed unchanged to the
        /// confirmation view; it stays Guid.Empty until that has run.
        /// </summary>
        private Guid _washerId;
        private DelegateCommand _scanCommand;

        #endregion

        private DelegateCommand _confirmWasherCartCommand;

        [ImportingConstructor]
        public SelectWasherCartViewModel()
        {
            _confirmWasherCartCommand = new DelegateCommand(ConfirmWasherCart, CanConfirmWasherCart);
            _scanCommand = new DelegateCommand(ScanWasherCart);
            ScannedCodeValidated = new InteractionRequest<Notification>();

        }


        public System.Windows.Input.ICommand DoScan
        {
            get { return _scanCommand; }
        }

        public DelegateCommand ConfirmWasherCartCommand
        {
            get { return _confirmWasherCartCommand; }
        }


        public string Title
        {
            get
            {
                return "Select Cart";
            }
        }

        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        public ObservableCollection<WasherCartHeaderDTO> WasherCarts
        {
            get { return _washerCarts; }
            set
            {
                if (_washerCarts != value)
                {
                    _washerCarts = value;
                    RaisePropertyChanged(() => WasherCarts);
                }
            }
        }


        public Guid? SelectedWasherCartId
        {
            get { return _selectedWasherCartId; }
            set
            {
                if (_selectedWasherCartId != value)
                {
                    _selectedWasherCartId = value;
                    RaisePropertyChanged(() => SelectedWasherCartId);
                    // The confirm button's enabled state depends on this value, so it is
                    // re-evaluated on every change, including when a scan sets it.
                    _confirmWasherCartCommand.RaiseCanExecuteChanged();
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
                    // The raw input first goes through the authorization service's modifier, and
                    // only the returned code is stored. Its auto-enter flag decides whether the
                    // scan runs straight away, as if the user had pressed enter.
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

        public ScanWasherCartResultDTO LastScanResult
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

        public void ConfirmWasherCart()
        {
            // Repeats the CanConfirmWasherCart test because the scan path calls this method
            // directly rather than through the command.
            if ((SelectedWasherCartId.HasValue) && (SelectedWasherCartId != Guid.Empty))
            {
                var uri = new UriQuery();
                uri.Add("id", SelectedWasherCartId.Value.ToString());
                uri.Add("WasherId", _washerId.ToString());
                // This view is left before the confirmation view opens in the popup region, with
                // the cart id under "id" and the washer id under "WasherId".
                GoBack();
                NavigateToView(RegionNames.PopupRegion, RegionViewNames.ConfirmWasherCartView, uri);
            }
        }

        public bool CanConfirmWasherCart()
        {
            if (SelectedWasherCartId.HasValue)
                return (SelectedWasherCartId != Guid.Empty);
            return false;
        }

        private void ScanWasherCart()
        {
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                DispatchScanWasherCartRequest();
            }
        }


        private void DispatchScanWasherCartRequest()
        {
            // An empty or whitespace-only code sends no request.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                DataService.DispatchRequest<ScanWasherCartRequest, ScanWasherCartResponse>(
                    new ScanWasherCartRequest { ScannedCode = ScannedCode },
                    response =>
                    {
                        OnWasherCartScanned(response.ScanWasherCartResult);
                    }
                );
            }
        }

        /// <summary>
        /// On success the scanned cart becomes the selection and is confirmed immediately, with no
        /// extra click. On failure the response's information text is shown and the result is kept
        /// in LastScanResult. Either way ScannedCodeValidated is raised and focus returns to the
        /// scan box for the next scan.
        /// </summary>
        private void OnWasherCartScanned(ScanWasherCartResultDTO result)
        {
            if (result.Status == Common.Enums.ScanStatusEnum.Success)
            {
                SelectedWasherCartId = result.WasherCart.Id;
                ConfirmWasherCart();
            }
            else
            {
                RaiseNotificationRequest("Scan Failed", result.Information);
                LastScanResult = result;
            }

            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }
        #region Methods

        protected override void InitViewData()
        {
            base.InitViewData();
            // Selection and scan text are cleared each time the view data is initialised, so a
            // reused instance does not carry over a previous cart or code.
            SelectedWasherCartId = null;
            ScannedCode = null;
            GetAllActiveWasherCarts();
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // The navigation must carry a WasherId parameter holding a GUID string, since
            // Guid.Parse throws on anything else.
            _washerId = Guid.Parse(navigationContext.Parameters["WasherId"]);
        }

        private void GetAllActiveWasherCarts()
        {
            DataService.DispatchRequest<GetAllWasherCartRequest, WasherCartListResponse>(new GetAllWasherCartRequest()
                                                    , (response) =>
                                                    {
                                                        // Lists only carts in the WasherCartLoaded status
                                                        // that have no active sessions; the whole collection
                                                        // is replaced, which raises one property change.
                                                        WasherCarts = new ObservableCollection<WasherCartHeaderDTO>(
                                                            response.Entities.Where(wc => wc.Status == Common.Enums.TrackedEntityStatusEnum.WasherCartLoaded
                                                                && wc.NoOfActiveSessions == 0).ToList());
                                                    });
        }


        protected override void OnCancelButtonSelected()
        {
            // Publishes WasherCartSelectedEvent with a null payload before the normal cancel
            // handling, so subscribers learn that no cart was chosen.
            EventAggregator.GetEvent<WasherCartSelectedEvent>().Publish(null);
            base.OnCancelButtonSelected();
        }
        #endregion
    }
}
