using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.ValueConverters;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.WashRoom.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests.Washer;
using SyvaVan.Common.Responses.Washer;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// View model for wash area scan view. Allows users to scan a washer item or a washer cart.
    /// </summary>
    [Export(typeof(IWashAreaScanViewModel))]
    public sealed class WashAreaScanViewModel : NavigationAwareViewModel, IWashAreaScanViewModel
    {
        /// <summary>
        /// The scan text, the last failed result and the focus flag are bound by the view. The two
        /// services open the washer or washer cart pages.
        /// </summary>
        private string _scannedCode;
        private ScanWashAreaResultDTO _lastScanResult;
        private bool _isScanFocused;
        private DelegateCommand _scanCommand;
        private readonly InteractionRequest<Confirmation> _largeNotificationView;
        private readonly IWasherLoadUnloadService _washerLoadUnloadService;
        private readonly IWasherCartLoadUnloadService _washerCartLoadUnloadService;

        [ImportingConstructor]
        public WashAreaScanViewModel(
            IWasherLoadUnloadService washerLoadUnloadService,
            IWasherCartLoadUnloadService washerCartLoadUnloadService,
            ISettingsService settingsService)
        {
            // init commands and sub-commands
            _scanCommand = new DelegateCommand(ScanWashArea);
            ScannedCodeValidated = new InteractionRequest<Notification>();
            _largeNotificationView = new InteractionRequest<Confirmation>();

            // set service data
            _washerLoadUnloadService = washerLoadUnloadService;
            _washerCartLoadUnloadService = washerCartLoadUnloadService;
            // The colour converters are shared single instances, so this assignment applies the
            // settings service to every view that uses them.
            ScreenBackgroundColourConverter.Instance.SettingsService = settingsService;
            ScreenForegroundColourConverter.Instance.SettingsService = settingsService;
        }

        /// <summary>
        /// Used to raise event when scanned code is validated and returned Success
        /// </summary>
        public InteractionRequest<Notification> ScannedCodeValidated { get; private set; }

        #region "IWashAreaScanViewModel Methods"

        /// <summary>
        /// Sets up a scan with the current scan code
        /// </summary>
        public ICommand DoScan
        {
            get { return _scanCommand; }
        }

        /// <summary>
        /// Gets/sets the scan code the user has entered
        /// </summary>
        public string ScannedCode
        {
            get
            {
                return _scannedCode;
            }
            set
            {
                if (_scannedCode != value)
                {
                    // The modifier can rewrite the scanned value and request an automatic scan.
                    // The stored code is the rewritten one, not the raw input.
                    var output = AuthorizationService.ScanValueApplyModifier(value);

                    _scannedCode = output.Code;
                    RaisePropertyChanged(() => ScannedCode);

                    if (output.IsAutoEnter)
                    {
                        // With auto-enter, the scan runs straight from the setter, with no
                        // separate user action.
                        DoScan.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Gets/sets the last scan result
        /// </summary>
        public ScanWashAreaResultDTO LastScanResult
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

        /// <summary>
        /// Gets/sets if to focus on scan input
        /// </summary>
        public bool IsScanFocused
        {
            get
            {
                return _isScanFocused;
            }
            set
            {
                if (_isScanFocused != value)
                {
                    _isScanFocused = value;
                    RaisePropertyChanged(() => IsScanFocused);
                }
            }
        }

        #endregion "IWashAreaScanViewModel Methods"

        #region "Helpers"

        /// <summary>
        /// Sends a request to the server to perform a Wash Area scan
        /// </summary>
        private void ScanWashArea()
        {
            // An empty or whitespace-only code sends no request and leaves focus and the scan
            // state unchanged.
            if (string.IsNullOrWhiteSpace(ScannedCode))
            {
                return;
            }

            ScanWashAreaRequest requestData = new ScanWashAreaRequest
            {
                ScannedCode = ScannedCode,
                IsSkipWasherCartScan = false,
                IsSkipWasherScan = false
            };

            DataService.DispatchRequest<ScanWashAreaRequest, ScanWashAreaResponse>(
                requestData, response => OnWashAreaScanned(response.ScanWashAreaResult));
        }

        /// <summary>
        /// Event fires when a scan has been completed
        /// </summary>
        private void OnWashAreaScanned(ScanWashAreaResultDTO result)
        {
            // On success, any earlier failure display is cleared before the found item is handled.
            if (result.Status == ScanStatusEnum.Success)
            {
                // clear the last scan result
                LastScanResult = null;

                // When one code matches both a washer and a cart, the user must choose. Otherwise
                // the washer takes priority, and the cart branch runs when no washer was returned.
                if (result.Washer != null && result.WasherCart != null)
                {
                    // Both a washer and a washer cart were found with the same code
                    DetermineWhichType(result);
                }
                else if (result.Washer != null)
                {
                    // Washer Found
                    LoadUnloadWasher(result);
                }
                else
                {
                    // Standard Cart Found
                    LoadUnloadWasherCart(result);
                }
            }
            else
            {
                SoundPlayerService.PlaySound("Failure.wav");

                // flag as last scan error
                LastScanResult = result;

                // display as failed scan
                OnFailedScan(result);
            }

            // clean up scan process
            EndScanProcess();
        }

        /// <summary>
        /// Determines what type of scan item to complete.
        /// Shows a popup message with the option of the Washer or the Washer Cart
        /// </summary>
        private void DetermineWhichType(ScanWashAreaResultDTO result)
        {
            string message = "A Washer and a Washer Cart have both been found for the same code!" + Environment.NewLine +
                             "Washer: " + result.Washer.Name + Environment.NewLine +
                             "Cart: " + result.WasherCart.Name + Environment.NewLine + Environment.NewLine +
                             "Please select which one to use";

            // A true result means the first button, "Washer", was chosen. False opens the cart.
            RaiseConfirmInteractionRequest("Scan Result", message, "Washer", "Cart", (c) =>
            {
                if (c)
                    LoadUnloadWasher(result);
                else
                    LoadUnloadWasherCart(result);

                EndScanProcess();
            });
        }

        /// <summary>
        /// If the Washer is loadable, opens the Washer Page
        /// </summary>
        private void LoadUnloadWasher(ScanWashAreaResultDTO result)
        {
            // check washer status, if it is inactive then the scan fails
            if(!result.Washer.IsActive)
            {
                // A successful server scan is turned into an Error here, so the inactive washer is
                // shown through the same failed-scan path.
                result.Status = ScanStatusEnum.Error; // Set to Error status to show failed message
                result.Information = result.Washer.Name + " is not Active";
                LastScanResult = result;
                OnFailedScan(result);
                return;
            }

            // if the washer was out of order, inform the user and display error
            if (result.Washer.OutOfService)
            {
                result.Status = ScanStatusEnum.Error; // Set to Error status to show failed message
                result.Information = result.Washer.Name + " is Out Of Service";
                LastScanResult = result;
                OnFailedScan(result);
                return;
            }

            // clear the last scan code
            ScannedCode = String.Empty;

            // The ultrasonic flag from the scan result is passed on together with the washer.
            _washerLoadUnloadService.LoadUnloadWasher(result.Washer, result.AnyWasherUltrasonic);
        }

        /// <summary>
        /// If the Washer Cart is loadable, opens the Washer Cart Page
        /// </summary>
        private void LoadUnloadWasherCart(ScanWashAreaResultDTO result)
        {
            // check washer cart status, if it is inactive then the scan fails
            if(!result.WasherCart.IsActive)
            {
                result.Status = ScanStatusEnum.Error; // Set to Error status to show failed message
                result.Information = result.WasherCart.Name + " is not Active";
                LastScanResult = result;
                OnFailedScan(result);
                return;
            }

            // clear the last scan code
            ScannedCode = String.Empty;

            _washerCartLoadUnloadService.LoadUnloadWasherCart(result.WasherCart);
        }

        /// <summary>
        /// Used to end scan process
        /// </summary>
        private void EndScanProcess()
        {
            // This runs at the end of every scan path and returns focus to the scan input for the
            // next code.
            ScannedCodeValidated.Raise(new Notification());
            IsScanFocused = true;
        }

        /// <summary>
        /// Displays the failed scan result
        /// </summary>
        private void OnFailedScan(ScanWashAreaResultDTO result)
        {
            // The dialog appears only when this setting is on. Otherwise the failure is shown only
            // through LastScanResult.
            if (SettingService.GetBooleanSetting(SettingEnum.Washroom_Scan_ShowFailureDialog))
            {
                SoundPlayerService.PlaySound("Failure.wav");

                var data = new LargeNotificationData
                {
                    Title = "SCAN FAILED",
                    Content = result.Information
                };

                RaiseLargeNotificationView(data);
            }
        }

        /// <summary>
        /// Raises the large notification view
        /// </summary>
        private void RaiseLargeNotificationView(LargeNotificationData data)
        {
            // When the dialog closes, the scan process ends again so focus goes back to the scan
            // input.
            _largeNotificationView.Raise(
                new Confirmation { Content = data },
                (confirmation) =>
                {
                    EndScanProcess();
                });
        }

        /// <summary>
        /// Focus returns to the scan input whenever the view regains focus.
        /// </summary>
        protected override void OnViewGotFocus()
        {
            base.OnViewGotFocus();
            IsScanFocused = true;
        }

        /// <summary>
        /// Sets the focus on the scan input after navigating into the view
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            // Focus is set after the base handling so the scan input is ready right after
            // navigation.
            base.OnNavigatedToView(navigationContext, callback);
            IsScanFocused = true;
        }

        public IInteractionRequest LargeNotificationView
        {
            get { return _largeNotificationView; }
        }

        #endregion "Helpers"
    }
}
