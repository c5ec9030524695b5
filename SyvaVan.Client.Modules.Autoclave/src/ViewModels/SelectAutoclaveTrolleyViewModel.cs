/*
 * Backs a trolley selection pop-up in which the user picks a loaded autoclave trolley from a list
 * or scans its code. Setting up the view clears the selection and the scanned code, then fetches
 * trolleys and keeps only loaded ones with no active sessions. A scanned code is passed through
 * the authorization service's modifier and sent to the server. On success the returned trolley is
 * selected and confirmed in the same way as the confirm command: this view goes back and the
 * confirm view opens with the trolley id. Cancelling publishes a null trolley selection.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Autoclave;
using SyvaVan.Common.Responses.Autoclave;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    [Export(typeof(ISelectAutoclaveTrolleyViewModel))]
    public class SelectAutoclaveTrolleyViewModel : NavigationAwareViewModel, ISelectAutoclaveTrolleyViewModel
    {
        #region Fields

        private ObservableCollection<AutoclaveTrolleyHeaderDTO> _autoclaveTrolleys;
        private Guid? _selectedAutoclaveTrolleyId;
        private string _scannedCode;
        private ScanAutoclaveTrolleyResultDTO _lastScanResult;
        private bool _isScanFocused;

        private readonly DelegateCommand _scanCommand;
        private readonly DelegateCommand _confirmAutoclaveTrolleyCommand;

        #endregion Fields

        #region Constructors

        [ImportingConstructor]
        public SelectAutoclaveTrolleyViewModel()
        {
            // Confirm has a can-execute check that the SelectedAutoclaveTrolleyId setter
            // re-raises; scanning has none and filters empty codes itself.
            _confirmAutoclaveTrolleyCommand = new DelegateCommand(ConfirmAutoclaveTrolley, CanConfirmAutoclaveTrolley);
            _scanCommand = new DelegateCommand(ScanAutoclaveTrolley);
            // Raised after every scan response, whether or not it succeeded.
            ScannedCodeValidated = new InteractionRequest<Notification>();
        }

        #endregion Constructors

        #region Commands

        #region ConfirmAutoclaveTrolleyCommand Property

        /// <summary>
        /// Gets the ConfirmAutoclaveTrolleyCommand command.
        /// </summary>
        public DelegateCommand ConfirmAutoclaveTrolleyCommand => _confirmAutoclaveTrolleyCommand;

        /// <summary>
        /// Gets the title of the view to add pop-up title.
        /// </summary>
        public string Title => "Select Trolley";

        /// <summary>
        /// Notifies the view that the scanned code has been processed so the pop-up can be closed if it is a new batch trolley.
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        /// <summary>
        /// Performs same function as ConfirmCommand - but the view knows not to clear the scanned code.
        /// </summary>
        public ICommand DoScan => _scanCommand;

        #endregion ConfirmAutoclaveTrolleyCommand Property
        #endregion Commands

        #region Properties

        #region List of AutoclaveTrolleys Property

        public ObservableCollection<AutoclaveTrolleyHeaderDTO> AutoclaveTrolleys
        {
            get => _autoclaveTrolleys;
            set
            {
                if (_autoclaveTrolleys != value)
                {
                    _autoclaveTrolleys = value;
                    RaisePropertyChanged(() => AutoclaveTrolleys);
                }
            }
        }

        #endregion List of AutoclaveTrolleys Property

        #region SelectedAutoclaveTrolleyId Property

        public Guid? SelectedAutoclaveTrolleyId
        {
            get => _selectedAutoclaveTrolleyId;
            set
            {
                if (_selectedAutoclaveTrolleyId != value)
                {
                    _selectedAutoclaveTrolleyId = value;
                    RaisePropertyChanged(() => SelectedAutoclaveTrolleyId);
                    // Keeps the confirm button's enabled state in step with the selection.
                    _confirmAutoclaveTrolleyCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #endregion SelectedAutoclaveTrolleyId Property

        #region ScannedCode Property

        public string ScannedCode
        {
            get => _scannedCode;
            set
            {
                // The comparison uses the raw value while the stored value is the modifier's
                // output, so the same raw text can pass this check again when the two differ.
                if (_scannedCode != value)
                {
                    // The modifier returns the code to keep and whether it asks for auto-enter.
                    var result = AuthorizationService.ScanValueApplyModifier(value);
                    _scannedCode = result.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    // Auto-enter runs the scan at once, without waiting for the user to trigger
                    // it.
                    if (result.IsAutoEnter)
                    {
                        DoScan.Execute(null); //Auto-Enter's into the box then scans code
                    }
                }
            }
        }

        #endregion ScannedCode Property

        public ScanAutoclaveTrolleyResultDTO LastScanResult
        {
            get
            {
                return _lastScanResult;
            }

            set
            {
                if (_lastScanResult != value)
                {
                    _lastScanResult = value;
                    RaisePropertyChanged(() => LastScanResult);
                }
            }
        }

        #region IsScanFocused Property

        public bool IsScanFocused
        {
            get => _isScanFocused;
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }

        #endregion IsScanFocused Property

        #endregion Properties

        #region Command Methods

        #region ConfirmAutoclaveTrolley Command Methods

        public void ConfirmAutoclaveTrolley()
        {
            // Both null and Guid.Empty count as no selection, the same test as
            // CanConfirmAutoclaveTrolley.
            if (SelectedAutoclaveTrolleyId != null && SelectedAutoclaveTrolleyId != Guid.Empty)
            {
                // The id is passed as a query parameter named id, in its string form.
                var parameters = new Microsoft.Practices.Prism.UriQuery { { "id", SelectedAutoclaveTrolleyId.Value.ToString() } };
                // This view is left first, and only then is the confirmation view requested in
                // PopupRegion.
                GoBack();
                NavigateToView("PopupRegion", "ConfirmAutoclaveTrolleyView", parameters);
            }
        }

        public bool CanConfirmAutoclaveTrolley()
        {
            return SelectedAutoclaveTrolleyId != null && SelectedAutoclaveTrolleyId != Guid.Empty;
        }

        #endregion ConfirmAutoclaveTrolley Command Methods

        #region GetScanAutoclaveTrolley Command Methods

        /// <summary>
        /// Calls the server for Load/Unload Autoclave Trolley based on scanned code.
        /// </summary>
        private void ScanAutoclaveTrolley()
        {
            // Empty or whitespace-only codes send no request.
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                DispatchScanAutoclaveTrolleyRequest();
            }
        }

        /// <summary>
        /// Dispatches request to server for Load/Unload Autoclave Trolley based with data scanned.
        /// </summary>
        private void DispatchScanAutoclaveTrolleyRequest()
        {
            if (!string.IsNullOrWhiteSpace(ScannedCode))
            {
                // The stored, already modified code is sent, not the raw input.
                var request = new ScanAutoclaveTrolleyRequest() { ScannedCode = ScannedCode};
                DataService.DispatchRequest<ScanAutoclaveTrolleyRequest, ScanAutoclaveTrolleyResponse>(request, response =>
                {
                    OnAutoclaveTrolleyScanned(response.ScanAutoclaveTrolleyResult);
                });
            }
        }

        private void OnAutoclaveTrolleyScanned(ScanAutoclaveTrolleyResultDTO result)
        {
            // ScanStatusEnum.None is the success case; any other status is reported as a failure
            // showing the server's information text.
            if (result.Status == ScanStatusEnum.None)
            {
                // Setting the id also re-evaluates the confirm command before
                // ConfirmAutoclaveTrolley navigates away.
                SelectedAutoclaveTrolleyId = result.AutoclaveTrolley.Id;
                ConfirmAutoclaveTrolley();
            }
            else
            {
                RaiseNotificationRequest("Scan Failed", result.Information);
                // The failed result stays available through LastScanResult; a successful scan
                // leaves the previous value in place.
                LastScanResult = result;
            }
            ScannedCodeValidated.Raise(new Notification()); //Inform view so it knows to close pop up view if new trolley
            // Only a change to true raises a notification, so nothing is sent if the flag is
            // already true.
            IsScanFocused = true; //Ready for next scan
        }

        #endregion GetScanAutoclaveTrolley Command Methods

        #endregion Command Methods

        #region Overrides
        
        #region InitViewData Overrides

        protected override void InitViewData()
        {
            base.InitViewData();

            // Reset on each setup so an earlier selection does not carry over; this also
            // re-evaluates the confirm command.
            SelectedAutoclaveTrolleyId = null;
            // Goes through the ScannedCode setter and its modifier; when the stored code is
            // already empty, the setter does nothing.
            ScannedCode = string.Empty;
            GetAllActiveAutoclaveTrolleys();
        }

        #endregion InitViewData Overrides
        #endregion Overrides

        #region Methods

        #region GetAllAutoclaveTrolleys Methods

        /// <summary>
        /// Gets all AutoclaveTrolleys from the server and stores as entities.
        /// </summary>
        private void GetAllActiveAutoclaveTrolleys()
        {
            // Filtering happens on the client: a trolley with status AutoclaveTrolleyLoaded but
            // NoOfActiveSessions 2 is left out, as is any trolley in another status.
            DataService.DispatchRequest<GetAllAutoclaveTrolleyRequest, AutoclaveTrolleyListResponse>(new GetAllAutoclaveTrolleyRequest(),
                response => AutoclaveTrolleys = new ObservableCollection<AutoclaveTrolleyHeaderDTO>(response.Entities.Where(wc => wc.Status == TrackedEntityStatusEnum.AutoclaveTrolleyLoaded && wc.NoOfActiveSessions == 0).ToList())
            );
        }

        #endregion GetAllAutoclaveTrolleys Methods

        /// <summary>
        /// When cancel selected clear session trolley
        /// </summary>
        protected override void OnCancelButtonSelected()
        {
            // Publishes a null selection before the base cancel handling runs.
            EventAggregator.GetEvent<Events.AutoclaveTrolleySelectedEvent>().Publish(null);
            base.OnCancelButtonSelected();
        }

        #endregion Methods
    }
}
